using System;
using Landano.Advertisements;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// The age gate of a game for children and grown-ups alike: it asks the player's age, sent with the OK button. An
	/// age from MinAge to MaxAge passes, and the year of birth it gives is saved
	/// (<see cref="AgeGate.BIRTHYEAR_SAVE_KEY"/>) for the ads to tell a child; any other is wrong.
	/// </summary>
	public class MixedAudienceChallenge : AgeGateChallenge
	{
		#region Vars
		private int m_MinAge = 1;
		private int m_MaxAge = 120;
		#endregion

		#region Public properties
		public int MinAge
		{
			get
			{
				return m_MinAge;
			}
			set
			{
				m_MinAge = value;
			}
		}

		public int MaxAge
		{
			get
			{
				return m_MaxAge;
			}
			set
			{
				m_MaxAge = value;
			}
		}

		public override int MaxInputLength
		{
			get
			{
				return 3;
			}
		}
		#endregion

		#region Public Methods
		public override void Reset()
		{
			m_Prompt = "How old are you?";
		}
		#endregion

		#region Protected Methods
		protected override eResponse? Judge(string value)
		{
			int age = GetAge(value);
			if(age < m_MinAge || age > m_MaxAge)
			{
				return eResponse.RETRY;
			}
			return JudgeAge(age);
		}

		/// <summary>
		/// The age an answer gives, or -1.
		/// </summary>
		protected virtual int GetAge(string value)
		{
			int age;
			return int.TryParse(value, out age) ? age : -1;
		}

		/// <summary>
		/// Judges a real age: it is saved as the year of birth, and passes.
		/// </summary>
		protected virtual eResponse JudgeAge(int age)
		{
			SaveManager.Instance.Save(AgeGate.BIRTHYEAR_SAVE_KEY, DateTime.Now.Year - age);
			AdvertisementHelper.UpdateUnderageStatus();
			return eResponse.SUCCESS;
		}
		#endregion
	}
}
