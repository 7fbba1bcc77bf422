using System;
using TelraTia.AgeGates.UI;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// The player's year of birth, typed on the number keypad and sent with the OK button. A year giving an age
	/// outside MinAge to MaxAge is no real answer: it is wrong. Otherwise an adult (AdultAge or older) passes and a
	/// child fails. As a mixed audience challenge it asks the age rather than guards: every real year passes, and is
	/// saved for the ads to tell a child.
	/// </summary>
	public class BirthYearChallenge : MixedAudienceChallenge
	{
		#region Vars
		private AgeGateViewUI m_ViewUI;
		private bool m_MixedAudienceChallenge;
		private int m_AdultAge = 18;
		#endregion

		#region Public properties
		/// <summary>
		/// Whether every real year passes and is saved.
		/// </summary>
		public bool MixedAudienceChallenge
		{
			get
			{
				return m_MixedAudienceChallenge;
			}
			set
			{
				m_MixedAudienceChallenge = value;
			}
		}

		public int AdultAge
		{
			get
			{
				return m_AdultAge;
			}
			set
			{
				m_AdultAge = value;
			}
		}

		public override int MaxInputLength
		{
			get
			{
				return 4;
			}
		}
		#endregion

		#region Constructors
		public BirthYearChallenge(AgeGateViewUI viewUI)
		{
			m_ViewUI = viewUI;
		}
		#endregion

		#region Public Methods
		public override void Reset()
		{
			ShowKeypad(m_ViewUI, false);
			m_Prompt = "Enter your year of birth";
		}
		#endregion

		#region Protected Methods
		protected override int GetAge(string value)
		{
			int year;
			return int.TryParse(value, out year) ? DateTime.Now.Year - year : -1;
		}

		protected override eResponse JudgeAge(int age)
		{
			if(m_MixedAudienceChallenge)
			{
				return base.JudgeAge(age);
			}
			return age >= m_AdultAge ? eResponse.SUCCESS : eResponse.FAIL;
		}
		#endregion
	}
}
