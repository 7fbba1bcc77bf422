using System;
using UnityEngine;

namespace Landano.Advertisements.Services
{
	/// <summary>
	/// Times a request to an ad network: when the network has not answered within the time of the request's type,
	/// the tracker stops and reports the time out. The time is counted on the device's clock, from the start or from
	/// the last resume.
	/// </summary>
	public class AdvertisementTimerTracker
	{
		#region Types
		public enum eTimerType
		{
			AD_CACHING,
			AD_DISPLAY,
		}
		#endregion

		#region Constants
		/// <summary>
		/// The seconds a network has to load an ad.
		/// </summary>
		private const float CACHING_TIME_OUT = 30f;

		/// <summary>
		/// The seconds a network has to display an ad.
		/// </summary>
		private const float DISPLAY_TIME_OUT = 15f;
		#endregion

		#region Vars
		private eTimerType m_TimerType;
		private Action<eTimerType> m_OnTimeOut;
		private float m_StartTime;
		private bool m_IsRunning;
		#endregion

		#region Constructors
		/// <param name="timerType">What is timed</param>
		/// <param name="onTimeOut">Called with the type once the time is out</param>
		public AdvertisementTimerTracker(eTimerType timerType, Action<eTimerType> onTimeOut)
		{
			m_TimerType = timerType;
			m_OnTimeOut = onTimeOut;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts counting.
		/// </summary>
		public void Start()
		{
			Resume();
			if(!m_IsRunning)
			{
				m_IsRunning = true;
				UpdateRunner.UpdateCallback += Update;
			}
		}

		/// <summary>
		/// Counts again from now, so the time spent away from the game (as when the ad opened over it) does not count.
		/// </summary>
		public void Resume()
		{
			m_StartTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Stops counting.
		/// </summary>
		public void Stop()
		{
			if(m_IsRunning)
			{
				m_IsRunning = false;
				UpdateRunner.UpdateCallback -= Update;
			}
		}
		#endregion

		#region Private Methods
		private void Update()
		{
			float timeOut = m_TimerType == eTimerType.AD_CACHING ? CACHING_TIME_OUT : DISPLAY_TIME_OUT;
			if(m_IsRunning && Time.realtimeSinceStartup - m_StartTime >= timeOut)
			{
				Stop();
				m_OnTimeOut(m_TimerType);
			}
		}
		#endregion
	}
}
