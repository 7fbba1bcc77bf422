namespace Landano.CYLAVEL.GameScene
{
	/// <summary>
	/// Between two micro games: the transition covers the one played with its result, then shows the stars earned,
	/// the lives left and the comic book progress. The next micro game is readied under it, and the run goes on to
	/// the faster stage when the difficulty went up, or to game over when no life is left.
	/// </summary>
	public class GameRunTransitionState : GameRunState
	{
		#region Constants
		/// <summary>
		/// Seconds, at normal speed, the transition takes to cover the screen, shows the payoff, and takes to open.
		/// </summary>
		private const float SHOW_DURATION = 0.5f;
		private const float PAYOFF_DURATION = 1.5f;
		private const float HIDE_DURATION = 1f;
		#endregion

		#region Protected properties
		protected override eGameRunStateId Id
		{
			get { return eGameRunStateId.TRANSITION_STATE; }
		}
		#endregion

		#region Public Methods
		public override void OnBegin()
		{
			base.OnBegin();

			int deltaLives = m_RunContext.LastMicroGameSucceeded ? 0 : -1;
			m_RunContext.Transition.ShowMicroGameTransition(SHOW_DURATION * SpeedModifier, m_RunContext.CurrentMicroGameData, deltaLives);
			After(SHOW_DURATION * SpeedModifier, ShowPayoff);
		}
		#endregion

		#region Private properties
		/// <summary>
		/// Scales the durations: below 1 once the run has gone faster.
		/// </summary>
		private float SpeedModifier
		{
			get { return m_RunContext.Progression.GetTransitionDurationModifier(); }
		}
		#endregion

		#region Private Methods
		private void ShowPayoff()
		{
			FullScreenTransition transition = m_RunContext.Transition;
			transition.ShowStarSequence();
			transition.ShowHeartSequence();
			transition.PlayHeartLosingSFX();
			transition.ShowComicBookJuiceBar(SHOW_DURATION * SpeedModifier);

			After(PAYOFF_DURATION * SpeedModifier, GoOn);
		}

		private void GoOn()
		{
			m_RunContext.ReleaseCurrentMicroGame();

			if (m_RunContext.LivesLeft <= 0)
			{
				Finish(eGameRunStateId.GAME_OVER_STATE);
				return;
			}

			if (!m_RunContext.PrepareNextMicroGame())
			{
				return;
			}

			if (m_RunContext.LastMicroGameSucceeded && m_RunContext.Progression.LastGameAdvancedDifficulty)
			{
				Finish(eGameRunStateId.FASTER_STATE);
				return;
			}

			FinishOnTransitionDone(eGameRunStateId.MICROGAME_STATE);
			m_RunContext.Transition.HideMicroGameTransition(HIDE_DURATION * SpeedModifier);
		}
		#endregion
	}
}
