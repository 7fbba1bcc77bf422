/*
 * Timed play phase of a microgame. It shows and drives the timer visual, and decides success or
 * failure either when the state timer expires or when PassRatio reaches 1. It then routes to the
 * success or fail state. The context's SucceedOnTimerExpire flag picks which outcome each trigger
 * gives, and OnEnd records the duration and the win or loss in shared telemetry.
 */
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;

namespace Landano.CYLAVEL.MicroGames
{
	public class MicroGamePlayState : MicroGameState
	{
		private const float DEFAULT_STATE_DURATION = 5f;

		[UnityEngine.SerializeField]
		protected bool m_WillStartTimerOnBegin = true;

		protected bool m_HasSucceeded;
		private float m_PassRatio;

		protected float PassRatio
		{
			get => m_PassRatio;
			set
			{
				m_PassRatio = value;
				// Reaching 1 gives the opposite outcome to timer expiry: with SucceedOnTimerExpire
				// set, filling the ratio fails the game.
				if (m_PassRatio >= 1f)
				{
					if (m_MicroGameContext.SucceedOnTimerExpire)
					{
						OnMicroGameFailed();
					}
					else
					{
						OnMicroGameSucceeded();
					}
				}
			}
		}

		public bool HasSucceeded => m_HasSucceeded;

		public bool HasTimerExpired => m_StateTimer.IsDone;

		protected override float StateDuration => DEFAULT_STATE_DURATION;

		public override void UpdateState()
		{
			base.UpdateState();

			float timerRatio = m_StateTimer.Ratio;

			m_MicroGameContext.TimerVisual.UpdateVisual(timerRatio);
		}

		public override void OnBegin()
		{
			base.OnBegin();

			m_MicroGameContext.TimerVisual.Show();
			if (m_WillStartTimerOnBegin)
			{
				StartStateTimer();
			}
		}

		public override void OnEnd()
		{
			base.OnEnd();

			TelemetrySharedData.m_LastMicroGameDuration = m_StateTimer.TimeSpent;
			if (HasSucceeded)
			{
				TelemetrySharedData.m_MicroGamesWonThisRun++;
			}
			else
			{
				TelemetrySharedData.m_MicroGamesLostThisRun++;
			}

			m_MicroGameContext.TimerVisual.Hide();
		}

		public override void ResetState()
		{
			base.ResetState();

			m_PassRatio = 0f;
			m_HasSucceeded = false;
		}

		public override string GetNextStateId()
		{
			// The context is notified before the transition target is chosen.
			m_MicroGameContext.OnPlayStateComplete();
			return m_HasSucceeded ? eMicroGameStateId.SUCCESS_STATE : eMicroGameStateId.FAIL_STATE;
		}

		protected void StartStateTimer()
		{
			m_StateTimer.Start();
		}

		protected override void OnStateTimerExpired()
		{
			base.OnStateTimerExpired();

			if (m_MicroGameContext.SucceedOnTimerExpire)
			{
				OnMicroGameSucceeded();
			}
			else
			{
				OnMicroGameFailed();
			}
		}

		protected virtual void OnMicroGameSucceeded()
		{
			m_HasSucceeded = true;
			// Pausing freezes TimeSpent at the moment of the result, and OnEnd reports that value
			// as the duration.
			m_StateTimer.Pause();
			m_IsDone = true;
		}

		protected virtual void OnMicroGameFailed()
		{
			m_HasSucceeded = false;
			m_StateTimer.Pause();
			m_IsDone = true;
		}
	}
}
