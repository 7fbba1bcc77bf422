using System;
using TelraTia.AgeGates.UI;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// A question of the age gate that a grown-up can answer and a young child can't. Each answer is judged: right,
	/// failed at once, or wrong; a wrong answer gets another question (RETRY) until <see cref="MaxRetryCount"/> wrong
	/// answers, and then the challenge fails. An answer still being typed gets no response.
	/// </summary>
	public abstract class AgeGateChallenge
	{
		#region Types
		public enum eResponse
		{
			FAIL,
			SUCCESS,
			RETRY,
		}
		#endregion

		#region Constants
		private const int DEFAULT_MAX_RETRY_COUNT = 2;
		#endregion

		#region Vars
		private int m_MaxRetryCount = DEFAULT_MAX_RETRY_COUNT;
		private int m_WrongAnswerCount;
		protected string m_Prompt = string.Empty;
		protected string m_Title = "Grown-ups only";
		protected string m_TopTitle = string.Empty;
		protected string m_MiddleTitle = string.Empty;
		#endregion

		#region Public properties
		/// <summary>
		/// The wrong answers after which the challenge fails. 2 by default.
		/// </summary>
		public int MaxRetryCount
		{
			get
			{
				return m_MaxRetryCount;
			}
			set
			{
				m_MaxRetryCount = value;
			}
		}

		/// <summary>
		/// Whether each key pressed submits the answer (the challenge answers once it is complete), rather than the OK
		/// button.
		/// </summary>
		public virtual bool ChallengeOnButtonPress
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The longest answer, or -1 for no limit.
		/// </summary>
		public virtual int MaxInputLength
		{
			get
			{
				return -1;
			}
		}

		/// <summary>
		/// How long the result message shows, or -1 for the gate's own duration.
		/// </summary>
		public virtual float MessageDisplayDelayDuration
		{
			get
			{
				return -1f;
			}
		}

		/// <summary>
		/// Whether the keypad shows the OK button: when the answer is not submitted by each key.
		/// </summary>
		public bool EnableOkButton
		{
			get
			{
				return !ChallengeOnButtonPress;
			}
		}

		/// <summary>
		/// Whether the keypad shows the button that clears the answer.
		/// </summary>
		public bool EnableResetInputButton
		{
			get
			{
				return true;
			}
		}

		public string Prompt
		{
			get
			{
				return m_Prompt;
			}
		}

		public string Title
		{
			get
			{
				return m_Title;
			}
		}

		public string TopTitle
		{
			get
			{
				return m_TopTitle;
			}
		}

		public string MiddleTitle
		{
			get
			{
				return m_MiddleTitle;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Asks a new question; the wrong answers counted so far stay.
		/// </summary>
		public abstract void Reset();

		/// <summary>
		/// Judges an answer and gives the response, unless the answer is not complete yet.
		/// </summary>
		/// <param name="value">The answer typed so far</param>
		/// <param name="onResponse">Gets the response</param>
		public void Attempt(string value, Action<eResponse> onResponse)
		{
			eResponse? response = Judge(value);
			if(response == null)
			{
				return;
			}
			if(response == eResponse.RETRY && ++m_WrongAnswerCount >= m_MaxRetryCount)
			{
				response = eResponse.FAIL;
			}
			onResponse(response.Value);
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Judges an answer: SUCCESS, FAIL at once, RETRY for a wrong answer, or null while it is not complete.
		/// </summary>
		protected abstract eResponse? Judge(string value);

		/// <summary>
		/// Shows the view's number keypad, or its shape keypad.
		/// </summary>
		protected static void ShowKeypad(AgeGateViewUI viewUI, bool showShapes)
		{
			if(viewUI != null && viewUI.KeypadNumbers != null)
			{
				viewUI.KeypadNumbers.SetActive(!showShapes);
			}
			if(viewUI != null && viewUI.KeypadShapes != null)
			{
				viewUI.KeypadShapes.SetActive(showShapes);
			}
		}
		#endregion
	}
}
