// Part of the stand-in for DOTween (DG.Tweening): a tween of one value. It takes its start value when it first plays
// (after its delay) and eases from it to its end value; its default ease is OutQuad, as DOTween's.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// A tween of one value of its target.
	/// </summary>
	public class Tweener : Tween
	{
		#region Vars
		/// <summary>
		/// Takes the start value and gives what sets the value at an eased progress (0 the start, 1 the end value).
		/// </summary>
		private readonly Func<Action<float>> m_Startup;

		/// <summary>
		/// Sets the value at an eased progress, once started.
		/// </summary>
		private Action<float> m_Set;
		#endregion

		#region Constructor
		/// <summary>
		/// A tween that plays from the next frame.
		/// </summary>
		/// <param name="target">The object animated, or null</param>
		/// <param name="duration">The duration, in seconds</param>
		/// <param name="startup">Takes the start value and gives what sets the value at an eased progress</param>
		internal Tweener(object target, float duration, Func<Action<float>> startup)
		{
			this.target = target;
			m_Duration = duration;
			m_Ease = Ease.OutQuad;
			m_Startup = startup;
			DOTweenComponent.Add(this);
		}
		#endregion

		#region Internal Methods
		internal override void Startup()
		{
			m_Set = m_Startup();
		}

		internal override void Apply(float from, float to)
		{
			m_Set(EasedRatio(to));
		}
		#endregion
	}
}
