/*
 * Success phase of a microgame. It reports the win to the game run and plays an optional success
 * timeline scaled by the context's TransitionDurationModifier. It triggers the generic win
 * animation at begin, after a delay, or when the timeline ends. The state timer, sized as
 * StateDuration times the same modifier, marks the state done when it expires. A second timer
 * schedules the delayed win animation and is advanced in UpdateState.
 */
using Landano.CYLAVEL.MicroGames;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MicroGames
{
	public class MicroGameSuccessState : MicroGameState
	{
		/// <summary>
		/// These constants hold field names that the inspector visibility attributes below refer
		/// to.
		/// </summary>
		private const string USE_DELAY_FOR_GENERIC = "m_DelayTriggerGenericAnimation";
		private const string TRIGGER_GENERIC_ANIMATION = "m_TriggerGenericAnimationOnBegin";
		private const string TRIGGER_GENERIC_ONTIMELINE_DONE = "m_TriggerGenericAnimationOnTimelineDone";
		private const float DEFAULT_STATE_DURATION = 1f;

		[SerializeField]
		protected PlayableDirector m_SuccessTimeline;

		[SerializeField,
		ConditionalHide(TRIGGER_GENERIC_ONTIMELINE_DONE)]
		protected bool m_TriggerGenericAnimationOnBegin = true;

		[SerializeField]
		protected bool m_TriggerGenericAnimationOnTimelineDone;

		[SerializeField,
		ConditionalShow(TRIGGER_GENERIC_ANIMATION)]
		protected bool m_DelayTriggerGenericAnimation;

		[SerializeField,
		ConditionalShow(USE_DELAY_FOR_GENERIC)]
		protected float m_GenericAnimationDelay = 1f;

		[SerializeField]
		protected bool m_ResetTimelineOnReset;

		protected Timer m_GenericAnimationDelayTimer = new Timer(0, false);

		protected override float StateDuration
		{
			get
			{
				float additionalDuration = 0f;
				if (m_SuccessTimeline != null)
				{
					// With a timeline, its duration is the base: a 2s timeline with the
					// timeline-done trigger gives 3s.
					if (m_TriggerGenericAnimationOnTimelineDone)
					{
						additionalDuration = 1f;
					}
					return (float)m_SuccessTimeline.duration + additionalDuration;
				}

				// Without a timeline, a delayed begin trigger adds its delay: a 0.5s delay gives
				// 1.5s.
				if (m_TriggerGenericAnimationOnBegin && m_DelayTriggerGenericAnimation)
				{
					additionalDuration = m_GenericAnimationDelay;
				}

				return 1f + additionalDuration;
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

			m_MicroGameContext.SucceedHint();

			GameScene.GameRunContext gameRunContext = Common.SceneServiceLocator.Instance.GetService<GameScene.GameRunContext>();
			if (gameRunContext != null)
			{
				gameRunContext.OnMicroGameSuccess(m_MicroGameContext.MicroGameID, m_MicroGameContext.Difficulty);
			}

			ShowTimeline();

			// A 3s duration with a 0.5 modifier ends the state after 1.5s.
			m_StateTimer.Start(StateDuration * m_MicroGameContext.TransitionDurationModifier);

			// The timeline-done trigger takes precedence over the begin trigger.
			if (m_TriggerGenericAnimationOnBegin && !m_TriggerGenericAnimationOnTimelineDone)
			{
				if (m_DelayTriggerGenericAnimation && m_GenericAnimationDelay > 0)
				{
					m_GenericAnimationDelayTimer.m_OnDone = TriggerGenericSuccessAnimation;
					m_GenericAnimationDelayTimer.Start(m_GenericAnimationDelay);
				}
				else
				{
					TriggerGenericSuccessAnimation();
				}
			}
		}

		public override void ResetState()
		{
			base.ResetState();

			if (m_SuccessTimeline != null && m_ResetTimelineOnReset)
			{
				m_SuccessTimeline.Stop();
				m_SuccessTimeline.time = 0;
				m_SuccessTimeline.Evaluate();
			}
		}

		public void TriggerGenericSuccessAnimation()
		{
			m_MicroGameContext.WinFailVisual.PlayWinAnimation();
		}

		protected virtual void ShowTimeline()
		{
			if (m_SuccessTimeline != null)
			{
				m_MicroGameContext.BindTimelineToVisual(m_SuccessTimeline);
				m_SuccessTimeline.Play();
				// Speed is the inverse of the modifier, so a 0.5 modifier plays at double speed,
				// matching the scaled delay timer below.
				m_SuccessTimeline.playableGraph.GetRootPlayable(0).SetSpeed(1 / (double)m_MicroGameContext.TransitionDurationModifier);

				if (m_TriggerGenericAnimationOnTimelineDone)
				{
					m_GenericAnimationDelayTimer.m_OnDone = TriggerGenericSuccessAnimation;
					m_GenericAnimationDelayTimer.Start((float)m_SuccessTimeline.duration * m_MicroGameContext.TransitionDurationModifier);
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
