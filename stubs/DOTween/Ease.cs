// Part of the stand-in for DOTween (DG.Tweening): the ease curves the game uses.
namespace DG.Tweening
{
	/// <summary>
	/// The shape of a tween's progress over its time (Robert Penner's equations).
	/// </summary>
	public enum Ease
	{
		Linear = 1,
		InQuad = 5,
		OutQuad = 6,
		OutCubic = 9,
		InOutQuint = 16,
		InExpo = 17,
		OutExpo = 18,
		InCirc = 20,
		InOutCirc = 22,
		OutElastic = 24,
		InBack = 26,
		OutBack = 27,
		InOutBack = 28,
		InBounce = 29,
		OutBounce = 30
	}
}
