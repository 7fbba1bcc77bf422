// Part of the stand-in for DOTween (DG.Tweening): creates sequences and generic tweens.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Creates sequences and generic tweens.
	/// </summary>
	public static class DOTween
	{
		#region Public Methods
		/// <summary>
		/// An empty sequence that plays from the next frame.
		/// </summary>
		public static Sequence Sequence()
		{
			return new Sequence();
		}

		/// <summary>
		/// Tweens a float read by the getter and written by the setter to the end value.
		/// </summary>
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new Tweener(null, duration, () =>
			{
				float start = getter();
				return ratio => setter(start + (endValue - start) * ratio);
			});
		}

		/// <summary>
		/// Tweens a colour read by the getter and written by the setter to the end value.
		/// </summary>
		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return new Tweener(null, duration, () =>
			{
				Color start = getter();
				return ratio => setter(start + (endValue - start) * ratio);
			});
		}
		#endregion
	}
}
