// Part of the stand-in for the Unity engine: waits a number of seconds of unscaled time.
namespace UnityEngine
{
	/// <summary>Suspends the coroutine for the given number of seconds of real (unscaled) time.</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		#region Fields

		private float m_WaitUntilTime = -1f;

		#endregion

		#region Construction

		/// <summary>Creates the instruction.</summary>
		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		#endregion

		#region Properties

		/// <summary>The wait duration in seconds.</summary>
		public float waitTime { get; set; }

		/// <summary>True until the time has passed.</summary>
		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntilTime < 0f)
				{
					m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
				}
				bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
				if (!wait)
				{
					Reset();
				}
				return wait;
			}
		}

		#endregion

		#region Public API

		/// <summary>Allows the instruction to be reused.</summary>
		public override void Reset()
		{
			m_WaitUntilTime = -1f;
		}

		#endregion
	}
}
