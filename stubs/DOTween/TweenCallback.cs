// Part of the stand-in for DOTween (DG.Tweening): the callback a tween calls.
namespace DG.Tweening
{
	/// <summary>
	/// A callback of a tween, such as its completion.
	/// </summary>
	public delegate void TweenCallback();
}
