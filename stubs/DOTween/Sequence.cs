// Part of the stand-in for DOTween (DG.Tweening): a timeline of tweens. Its tweens are placed one after the other
// (Append), beside the last one placed (Join), after a wait (AppendInterval); a placed tween's delay moves its place.
// The sequence plays them, each from its place; its own ease (Linear by default, as DOTween's) bends the whole timeline.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// A timeline of tweens, played as one tween.
	/// </summary>
	public sealed class Sequence : Tween
	{
		#region Vars
		/// <summary>
		/// The tweens placed, in the order placed.
		/// </summary>
		private readonly List<Tween> m_Tweens = new List<Tween>();

		/// <summary>
		/// The place of each tween, in seconds from the start.
		/// </summary>
		private readonly List<float> m_Places = new List<float>();

		/// <summary>
		/// The place of the last tween placed.
		/// </summary>
		private float m_LastPlace;
		#endregion

		#region Constructor
		/// <summary>
		/// An empty sequence that plays from the next frame.
		/// </summary>
		internal Sequence()
		{
			m_Ease = Ease.Linear;
			DOTweenComponent.Add(this);
		}
		#endregion

		#region Internal properties
		/// <summary>
		/// The place of the last tween placed.
		/// </summary>
		internal float LastPlace
		{
			get
			{
				return m_LastPlace;
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Places a tween at a time of the sequence (moved by the tween's delay); the sequence plays it from then on.
		/// </summary>
		/// <param name="place">The time, in seconds from the start</param>
		/// <param name="tween">The tween</param>
		internal void Insert(float place, Tween tween)
		{
			DOTweenComponent.Remove(tween);
			tween.m_IsSequenced = true;
			place += tween.m_Delay;
			tween.m_Delay = 0f;
			if(tween.m_Loops < 0)
			{
				tween.m_Loops = 1;
			}
			m_Tweens.Add(tween);
			m_Places.Add(place);
			m_LastPlace = place;
			m_Duration = Mathf.Max(m_Duration, place + tween.FullDuration);
		}

		/// <summary>
		/// Kills the tweens placed.
		/// </summary>
		internal void KillPlaced()
		{
			foreach(Tween tween in m_Tweens)
			{
				tween.m_IsActive = false;
			}
		}

		internal override void Startup()
		{
		}

		/// <summary>
		/// Plays, from the eased position it was at to the eased position it is at, each tween whose span it crossed or
		/// reached: forward in the order placed, backward in the reverse order.
		/// </summary>
		internal override void Apply(float from, float to)
		{
			from = m_Duration * EasedRatio(from);
			to = m_Duration * EasedRatio(to);
			bool forward = to >= from;
			for(int k = 0; k < m_Tweens.Count; k++)
			{
				int i = forward ? k : m_Tweens.Count - 1 - k;
				float start = m_Places[i];
				float end = start + m_Tweens[i].FullDuration;
				if(start <= Mathf.Max(from, to) && end >= Mathf.Min(from, to))
				{
					m_Tweens[i].Goto(Mathf.Clamp(to - start, 0f, end - start));
				}
			}
		}
		#endregion
	}
}
