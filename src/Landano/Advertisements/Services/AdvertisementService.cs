using System;

namespace Landano.Advertisements.Services
{
	/// <summary>
	/// The status of an ad network's requests: each status sent is told to the listeners (the network's handler, the
	/// tracking), and a request that the network does not answer in time is reported as timed out.
	/// </summary>
	public class AdvertisementService
	{
		#region Types
		public enum eAdvertisementServiceStatus
		{
			NONE,
			AD_STATUS_CHECK,
			AD_CACHE_REQUESTED,
			AD_CACHE_SUCCESS,
			AD_CACHE_FAILED,
			AD_CACHE_TIME_OUT,
			AD_DISPLAY_REQUESTED,
			AD_DISPLAYED,
			AD_DISPLAY_FAILED,
			AD_DISPLAY_TIME_OUT,
			AD_DISMISSED,
		}
		#endregion

		#region Vars
		private AdService m_ServiceInfo;
		private eAdvertisementServiceStatus m_AdvertisementStatus = eAdvertisementServiceStatus.NONE;
		private AdvertisementTimerTracker m_Timer;
		#endregion

		#region Events
		/// <summary>
		/// Raised with the service each time a status is sent.
		/// </summary>
		public event Action<AdvertisementService> OnAdStatusReceived;
		#endregion

		#region Public properties
		/// <summary>
		/// The network: its service name.
		/// </summary>
		public AdService ServiceInfo
		{
			get
			{
				return m_ServiceInfo;
			}
		}

		/// <summary>
		/// The last status sent.
		/// </summary>
		public eAdvertisementServiceStatus AdvertisementStatus
		{
			get
			{
				return m_AdvertisementStatus;
			}
		}
		#endregion

		#region Constructors
		public AdvertisementService(AdService serviceInfo)
		{
			m_ServiceInfo = serviceInfo;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets the status and tells the listeners.
		/// </summary>
		public void SendServiceStatus(eAdvertisementServiceStatus status)
		{
			m_AdvertisementStatus = status;
			if(OnAdStatusReceived != null)
			{
				OnAdStatusReceived(this);
			}
		}

		/// <summary>
		/// Starts timing a request; a request still unanswered when the time is out sends AD_CACHE_TIME_OUT or
		/// AD_DISPLAY_TIME_OUT.
		/// </summary>
		public void StartAdvertisementTimer(AdvertisementTimerTracker.eTimerType timerType)
		{
			StopAdvertisementTimer();
			m_Timer = new AdvertisementTimerTracker(timerType, OnTimeOut);
			m_Timer.Start();
		}

		/// <summary>
		/// Counts the running request's time again from now.
		/// </summary>
		public void ResumeTimer()
		{
			if(m_Timer != null)
			{
				m_Timer.Resume();
			}
		}

		/// <summary>
		/// Stops timing.
		/// </summary>
		public void StopAdvertisementTimer()
		{
			if(m_Timer != null)
			{
				m_Timer.Stop();
				m_Timer = null;
			}
		}
		#endregion

		#region Private Methods
		private void OnTimeOut(AdvertisementTimerTracker.eTimerType timerType)
		{
			m_Timer = null;
			SendServiceStatus(timerType == AdvertisementTimerTracker.eTimerType.AD_CACHING ?
				eAdvertisementServiceStatus.AD_CACHE_TIME_OUT : eAdvertisementServiceStatus.AD_DISPLAY_TIME_OUT);
		}
		#endregion
	}
}
