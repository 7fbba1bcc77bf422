// Part of the stand-in for the Unity engine: waits a number of seconds of scaled time.
namespace UnityEngine
{
	/// <summary>Suspends a coroutine for the given number of seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		#region Fields

		private readonly float m_Seconds;

		#endregion

		#region Construction

		/// <summary>Creates the instruction.</summary>
		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}

		#endregion

		#region Properties

		/// <summary>The wait duration in seconds.</summary>
		internal float Seconds
		{
			get { return m_Seconds; }
		}

		#endregion
	}
}
