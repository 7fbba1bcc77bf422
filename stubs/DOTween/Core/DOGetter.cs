// Part of the stand-in for DOTween (DG.Tweening.Core): reads the value a generic tween animates.
namespace DG.Tweening.Core
{
	/// <summary>
	/// Reads the value a tween of <see cref="DOTween.To(DOGetter{float}, DOSetter{float}, float, float)"/> animates.
	/// </summary>
	public delegate T DOGetter<out T>();
}
