using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.GameScene
{
	/// <summary>
	/// Base of the states of a game run: each has a fixed id, a timer updated with the state, and can end when the
	/// full-screen transition reports it is done.
	/// </summary>
	public abstract class GameRunState : State
	{
		#region Vars
		protected GameRunContext m_RunContext;

		/// <summary>
		/// Drives the state's timed steps; updated while the state runs.
		/// </summary>
		protected Timer m_Timer = new Timer(0f, false);

		private string m_NextStateId;
		private bool m_IsWaitingForTransition;
		#endregion

		#region Protected properties
		/// <summary>
		/// The id the run finds this state by.
		/// </summary>
		protected abstract eGameRunStateId Id { get; }
		#endregion

		#region Public Methods
		public override void AssignContext(Context context)
		{
			base.AssignContext(context);
			m_RunContext = (GameRunContext)context;
			StateId = Id;
		}

		public override void OnBegin()
		{
			base.OnBegin();
			m_NextStateId = null;
		}

		public override void OnEnd()
		{
			base.OnEnd();
			m_Timer.Stop();
			StopWaitingForTransition();
		}

		public override void UpdateState()
		{
			base.UpdateState();
			m_Timer.Update();
		}

		public override string GetNextStateId()
		{
			return m_NextStateId;
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Ends the state; the run moves on to the given state.
		/// </summary>
		protected void Finish(string nextStateId)
		{
			m_NextStateId = nextStateId;
			m_IsDone = true;
		}

		/// <summary>
		/// Ends the state, on to the given one, once the full-screen transition reports it is done.
		/// </summary>
		protected void FinishOnTransitionDone(string nextStateId)
		{
			m_NextStateId = nextStateId;
			m_IsWaitingForTransition = true;
			GameEventDispatcher.AddEventHandler<BaseGameEvent>(OnGameEvent);
		}

		/// <summary>
		/// Runs the action after the given seconds of game time.
		/// </summary>
		protected void After(float seconds, Timer.OnDone action)
		{
			m_Timer.m_OnDone = action;
			m_Timer.Start(seconds);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			StopWaitingForTransition();
		}
		#endregion

		#region Private Methods
		private void OnGameEvent(BaseGameEvent gameEvent)
		{
			if (gameEvent.Key == FullScreenTransition.ON_TRANSITION_DONE_EVENT)
			{
				StopWaitingForTransition();
				m_IsDone = true;
			}
		}

		private void StopWaitingForTransition()
		{
			if (m_IsWaitingForTransition)
			{
				m_IsWaitingForTransition = false;
				GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(OnGameEvent);
			}
		}
		#endregion
	}
}
