// Part of the stand-in for DOTween (DG.Tweening.Core): writes the value a generic tween animates.
namespace DG.Tweening.Core
{
	/// <summary>
	/// Writes the value a tween of <see cref="DOTween.To(DOGetter{float}, DOSetter{float}, float, float)"/> animates.
	/// </summary>
	public delegate void DOSetter<in T>(T pNewValue);
}
