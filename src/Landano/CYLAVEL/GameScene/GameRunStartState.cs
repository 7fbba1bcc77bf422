namespace Landano.CYLAVEL.GameScene
{
	/// <summary>
	/// The run's start: the first micro game is readied under the menu-to-game transition, which then opens on it.
	/// </summary>
	public class GameRunStartState : GameRunState
	{
		#region Constants
		/// <summary>
		/// Seconds the menu-to-game transition takes to open.
		/// </summary>
		private const float HIDE_TRANSITION_DURATION = 1f;
		#endregion

		#region Protected properties
		protected override eGameRunStateId Id
		{
			get { return eGameRunStateId.START_STATE; }
		}
		#endregion

		#region Public Methods
		public override void OnBegin()
		{
			base.OnBegin();

			if (!m_RunContext.PrepareNextMicroGame())
			{
				return;
			}

			FinishOnTransitionDone(eGameRunStateId.MICROGAME_STATE);
			m_RunContext.Transition.HideMenuToGameTransition();
			m_RunContext.Transition.HideTransition(HIDE_TRANSITION_DURATION);
		}
		#endregion
	}
}
