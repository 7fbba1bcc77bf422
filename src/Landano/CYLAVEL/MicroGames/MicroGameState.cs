/*
 * Base state for microgame state machines. It binds a MicroGameContext and runs a per-state timer
 * sized by StateDuration. When that timer expires, it calls OnStateTimerExpired so subclasses can
 * react.
 */
namespace Landano.CYLAVEL.MicroGames
{
	public class MicroGameState : State
	{
		private const float DEFAULT_STATE_DURATION = 1f;

		[TypeSafeEnum(typeof(eMicroGameStateId))]
		public string m_MicroGameStateId;

		protected MicroGameContext m_MicroGameContext;
		protected Timer m_StateTimer = new Timer(0, false);

		protected virtual float StateDuration => DEFAULT_STATE_DURATION;

		protected virtual void Awake()
		{
			StateId = m_MicroGameStateId;
			m_StateTimer.StartTime = StateDuration;
			m_StateTimer.m_OnDone = OnStateTimerExpired;
		}

		public override void AssignContext(Context context)
		{
			base.m_CurrentContext = context;
			// The cast throws if the context is not a MicroGameContext.
			m_MicroGameContext = (MicroGameContext)context;

			StateId = m_MicroGameStateId;
		}

		public override void UpdateState()
		{
			base.UpdateState();
			m_StateTimer.Update();
		}

		public virtual void ResetState()
		{
			m_StateTimer.Reset();
			// Reapplied on every reset because a derived duration can depend on serialized
			// settings.
			m_StateTimer.StartTime = StateDuration;
			m_IsDone = false;
		}

		public virtual void ReleaseState()
		{
		}

		public override string GetNextStateId()
		{
			return null;
		}

		protected virtual void OnStateTimerExpired()
		{
		}
	}
}
