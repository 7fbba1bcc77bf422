// Part of the stand-in for DOTween (DG.Tweening): a custom ease.
namespace DG.Tweening
{
	/// <summary>
	/// A custom ease: the eased progress, from 0 to 1, at the given time of the given duration.
	/// </summary>
	public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);
}
