// Part of the stand-in for DOTween (DG.Tweening): how a looping tween starts each loop.
namespace DG.Tweening
{
	/// <summary>
	/// How a looping tween plays each loop after the first.
	/// </summary>
	public enum LoopType
	{
		/// <summary>Each loop starts again from the start.</summary>
		Restart,
		/// <summary>Each loop plays the previous one backwards.</summary>
		Yoyo
	}
}
