using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Fail state that plays an optional timeline and the shared fail animation, at once or when the timeline ends;
	/// the counterpart of MicroGameSuccessState. The game is over when its timer runs out.
	/// </summary>
	public class MicroGameFailState : MicroGameState
	{
		private const float DEFAULT_STATE_DURATION = 1f;

		[SerializeField]
		protected PlayableDirector m_FailTimeline;

		[SerializeField]
		protected bool m_TriggerGenericAnimationOnBegin = true;

		[SerializeField]
		protected bool m_TriggerGenericAnimationOnTimelineDone;

		[SerializeField]
		protected bool m_ResetTimelineOnReset;

		protected Timer m_GenericAnimationDelayTimer = new Timer(0, false);

		/// <summary>
		/// The timeline played; games with several fail timelines choose here.
		/// </summary>
		protected virtual PlayableDirector FailTimeline
		{
			get { return m_FailTimeline; }
		}

		/// <summary>
		/// With a timeline, its length plus one second when the fail animation waits for its end; otherwise 1 s.
		/// </summary>
		protected override float StateDuration
		{
			get
			{
				PlayableDirector timeline = FailTimeline;
				if (timeline != null)
				{
					return (float)timeline.duration + (m_TriggerGenericAnimationOnTimelineDone ? 1f : 0f);
				}
				return DEFAULT_STATE_DURATION;
			}
		}

		public override void UpdateState()
		{
			base.UpdateState();
			m_GenericAnimationDelayTimer.Update();
		}

		public override void OnBegin()
		{
			base.OnBegin();

			ShowTimeline();

			// The modifier scales the wait, as in the success state.
			m_StateTimer.Start(StateDuration * m_MicroGameContext.TransitionDurationModifier);

			if (m_TriggerGenericAnimationOnBegin && !m_TriggerGenericAnimationOnTimelineDone)
			{
				TriggerGenericFailAnimation();
			}
		}

		public override void ResetState()
		{
			base.ResetState();

			PlayableDirector timeline = FailTimeline;
			if (timeline != null && m_ResetTimelineOnReset)
			{
				timeline.Stop();
				timeline.time = 0;
				timeline.Evaluate();
			}
		}

		public void TriggerGenericFailAnimation()
		{
			m_MicroGameContext.WinFailVisual.PlayFailAnimation();
		}

		protected virtual void ShowTimeline()
		{
			PlayableDirector timeline = FailTimeline;
			if (timeline != null)
			{
				m_MicroGameContext.BindTimelineToVisual(timeline);
				timeline.Play();
				timeline.playableGraph.GetRootPlayable(0).SetSpeed(1 / (double)m_MicroGameContext.TransitionDurationModifier);

				if (m_TriggerGenericAnimationOnTimelineDone)
				{
					m_GenericAnimationDelayTimer.m_OnDone = TriggerGenericFailAnimation;
					m_GenericAnimationDelayTimer.Start((float)timeline.duration * m_MicroGameContext.TransitionDurationModifier);
				}
			}
		}

		protected override void OnStateTimerExpired()
		{
			base.OnStateTimerExpired();
			m_IsDone = true;
		}
	}
}
