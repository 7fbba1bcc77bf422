// Part of the stand-in for DOTween (DG.Tweening): how a rotation tween reads its end value.
namespace DG.Tweening
{
	/// <summary>
	/// How a rotation tween reads its end value.
	/// </summary>
	public enum RotateMode
	{
		/// <summary>The end value, in degrees, is added to the rotation around the transform's own axes.</summary>
		LocalAxisAdd
	}
}
