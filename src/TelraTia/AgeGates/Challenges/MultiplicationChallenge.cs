namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// A product of two numbers from 2 to 9, typed and sent with the OK button: "What is 7 x 8?".
	/// </summary>
	public class MultiplicationChallenge : AgeGateChallenge
	{
		#region Vars
		private int m_Answer;
		#endregion

		#region Public properties
		public override int MaxInputLength
		{
			get
			{
				return 2;
			}
		}
		#endregion

		#region Public Methods
		public override void Reset()
		{
			int first = UnityEngine.Random.Range(2, 10);
			int second = UnityEngine.Random.Range(2, 10);
			m_Answer = first * second;
			m_Prompt = string.Format("What is {0} x {1}?", first, second);
		}
		#endregion

		#region Protected Methods
		protected override eResponse? Judge(string value)
		{
			int answer;
			return int.TryParse(value, out answer) && answer == m_Answer ? eResponse.SUCCESS : eResponse.RETRY;
		}
		#endregion
	}
}
