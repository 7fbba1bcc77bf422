using System.Linq;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// Keys named in words, to be tapped in order (each key sends its index): on the number keypad, "Tap the numbers:
	/// three, one, four". The answer is judged once all are tapped.
	/// </summary>
	public class SequenceChallenge : AgeGateChallenge
	{
		#region Constants
		private const int SEQUENCE_LENGTH = 3;
		private static readonly string[] NUMBER_WORDS = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
		#endregion

		#region Vars
		private string m_Answer;
		#endregion

		#region Public properties
		public override bool ChallengeOnButtonPress
		{
			get
			{
				return true;
			}
		}

		public override int MaxInputLength
		{
			get
			{
				return SEQUENCE_LENGTH;
			}
		}
		#endregion

		#region Protected properties
		/// <summary>
		/// The keys' names, by index.
		/// </summary>
		protected virtual string[] KeyNames
		{
			get
			{
				return NUMBER_WORDS;
			}
		}

		/// <summary>
		/// What the keys are, in the question.
		/// </summary>
		protected virtual string KeysDescription
		{
			get
			{
				return "numbers";
			}
		}
		#endregion

		#region Public Methods
		public override void Reset()
		{
			int[] sequence = new int[SEQUENCE_LENGTH];
			for(int i = 0; i < SEQUENCE_LENGTH; ++i)
			{
				sequence[i] = UnityEngine.Random.Range(0, KeyNames.Length);
			}
			m_Answer = string.Concat(sequence);
			m_Prompt = "Tap the " + KeysDescription + ": " + string.Join(", ", sequence.Select(key => KeyNames[key]));
		}
		#endregion

		#region Protected Methods
		protected override eResponse? Judge(string value)
		{
			if(value.Length < SEQUENCE_LENGTH)
			{
				return null;
			}
			return value == m_Answer ? eResponse.SUCCESS : eResponse.RETRY;
		}
		#endregion
	}
}
