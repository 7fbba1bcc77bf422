namespace Landano.Advertisements.Services
{
	/// <summary>
	/// An ad network registered with <see cref="AdvertisementHelper"/>: its service name and its wrapper.
	/// </summary>
	public class AdService
	{
		#region Vars
		private string m_ServiceName;
		private AdWrapper m_Advertisement;
		private int m_Priority;
		#endregion

		#region Public properties
		public string ServiceName
		{
			get
			{
				return m_ServiceName;
			}
		}

		/// <summary>
		/// The network's wrapper; null for a service that is configured but not registered.
		/// </summary>
		public AdWrapper Advertisement
		{
			get
			{
				return m_Advertisement;
			}
		}

		/// <summary>
		/// The service's priority (the configuration's priorities order the services).
		/// </summary>
		public int Priority
		{
			get
			{
				return m_Priority;
			}
		}
		#endregion

		#region Constructors
		public AdService(string serviceName, AdWrapper advertisement, int priority)
		{
			m_ServiceName = serviceName;
			m_Advertisement = advertisement;
			m_Priority = priority;
		}
		#endregion
	}
}
