using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The play of a memory micro game with sequence: the sequence is learnt for the controller's time to learn; once
	/// it is learnt and the buttons' reveal animation is done (the game's timeline calls OnRevealAnimDone), the buttons
	/// open and the play timer gives the time to repeat it. The hand hint shows on the first key's button when the
	/// player has given no key a while after the game starts its hint timer.
	/// </summary>
	public abstract class MemorySequencePlayingState : MicroGamePlayState
	{
		#region Constants
		/// <summary>
		/// Seconds from the hint timer's start to the hand hint.
		/// </summary>
		private const float HAND_HINT_DELAY = 1.5f;
		#endregion

		#region Vars
		[SerializeField]
		protected MemorySequenceController m_Controller;

		private Timer m_MemorizeTimer = new Timer(0f, false);
		private Timer m_HandHintTimer = new Timer(HAND_HINT_DELAY, false);
		private bool m_IsMemorizeDone;
		private bool m_IsRevealDone;
		#endregion

		#region Public Methods
		/// <summary>
		/// The buttons' reveal animation is done: they open once the sequence is learnt.
		/// </summary>
		public virtual void OnRevealAnimDone()
		{
			m_IsRevealDone = true;
			TryStartEntering();
		}

		/// <summary>
		/// The sequence was repeated: the game is won.
		/// </summary>
		public void OnSuccess()
		{
			OnMicroGameSucceeded();
		}

		/// <summary>
		/// A wrong key was given: the game is lost.
		/// </summary>
		public void OnFail()
		{
			OnMicroGameFailed();
		}

		public override void OnBegin()
		{
			base.OnBegin();
			StartMemorize();
		}

		public override void UpdateState()
		{
			base.UpdateState();
			m_MemorizeTimer.Update();
			m_HandHintTimer.Update();
		}

		public override void OnEnd()
		{
			base.OnEnd();
			m_MemorizeTimer.Stop();
			m_HandHintTimer.Stop();
			m_Controller.SetButtonsEnable(false);
			m_MicroGameContext.StopHandHint();
		}

		public override void ResetState()
		{
			base.ResetState();
			m_MemorizeTimer.Reset();
			m_HandHintTimer.Reset();
			m_IsMemorizeDone = false;
			m_IsRevealDone = false;
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// The time to repeat runs only once the buttons open.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			m_WillStartTimerOnBegin = false;
			m_MemorizeTimer.m_OnDone = OnMemorizeComplete;
			m_HandHintTimer.m_OnDone = OnHandHintTimerDone;
		}

		/// <summary>
		/// The sequence is shown to learn for the controller's time to learn.
		/// </summary>
		protected virtual void StartMemorize()
		{
			m_MemorizeTimer.Start(m_Controller.TimeToLearn);
		}

		/// <summary>
		/// The sequence is learnt: the buttons open once revealed.
		/// </summary>
		protected virtual void OnMemorizeComplete()
		{
			m_IsMemorizeDone = true;
			TryStartEntering();
		}

		/// <summary>
		/// Starts the wait before the hand hint.
		/// </summary>
		protected void StartHandHintTimer()
		{
			m_HandHintTimer.Start();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// With the sequence learnt and the buttons revealed, the buttons open and the time to repeat runs.
		/// </summary>
		private void TryStartEntering()
		{
			if (m_IsMemorizeDone && m_IsRevealDone && !m_StateTimer.IsStarted && !m_IsDone)
			{
				m_Controller.SetButtonsEnable(true);
				m_StateTimer.Start(m_Controller.TimeToEnter);
			}
		}

		/// <summary>
		/// No key given yet: the hand hint shows on the first key's button.
		/// </summary>
		private void OnHandHintTimerDone()
		{
			if (!m_IsDone && !m_Controller.HasStartedSequence)
			{
				m_MicroGameContext.StartHandHint(m_Controller.GetFirstSequenceButtonPosition());
			}
		}
		#endregion
	}
}
