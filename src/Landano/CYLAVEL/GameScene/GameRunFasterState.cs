namespace Landano.CYLAVEL.GameScene
{
	/// <summary>
	/// The difficulty went up: the "faster" transition plays over the next micro game, then opens on it. From here on
	/// the transitions and the micro games' result animations run at the new, quicker speed.
	/// </summary>
	public class GameRunFasterState : GameRunState
	{
		#region Constants
		/// <summary>
		/// Seconds, at the run's new speed, the faster animation lasts and its transition takes to open.
		/// </summary>
		private const float FASTER_DURATION = 2f;
		private const float TRANSITION_OUT_DURATION = 0.5f;
		#endregion

		#region Protected properties
		protected override eGameRunStateId Id
		{
			get { return eGameRunStateId.FASTER_STATE; }
		}
		#endregion

		#region Public Methods
		public override void OnBegin()
		{
			base.OnBegin();

			float speedModifier = m_RunContext.Progression.GetTransitionDurationModifier();
			m_RunContext.Transition.ShowFasterTransition(FASTER_DURATION * speedModifier, m_RunContext.Progression.NumDifficultiesSucceeded);
			After(FASTER_DURATION * speedModifier, TransitionOut);
		}
		#endregion

		#region Private Methods
		private void TransitionOut()
		{
			FinishOnTransitionDone(eGameRunStateId.MICROGAME_STATE);
			m_RunContext.Transition.TransitionOutFaster(TRANSITION_OUT_DURATION * m_RunContext.Progression.GetTransitionDurationModifier());
		}
		#endregion
	}
}
