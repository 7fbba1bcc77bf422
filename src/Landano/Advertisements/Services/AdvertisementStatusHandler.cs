using System.Collections.Generic;

namespace Landano.Advertisements.Services
{
	/// <summary>
	/// The status of each configured ad network (<see cref="AdvertisementService"/>), by service name. The current
	/// one is the network of the request under way; with none under way (or one not configured), a service named
	/// UNKNOWN stands in.
	/// </summary>
	public static class AdvertisementStatusHandler
	{
		#region Constants
		private const string UNKNOWN_SERVICE = "UNKNOWN";
		#endregion

		#region Vars
		private static Dictionary<string, AdvertisementService> m_Services = new Dictionary<string, AdvertisementService>();
		private static AdvertisementService m_UnknownService = new AdvertisementService(new AdService(UNKNOWN_SERVICE, null, 0));
		#endregion

		#region Public properties
		/// <summary>
		/// The status of the network whose request is under way.
		/// </summary>
		public static AdvertisementService CurrentAdvertisementService
		{
			get
			{
				AdService current = AdvertisementHelper.CurrentProcessingAdService;
				AdvertisementService service;
				if(current == null || !m_Services.TryGetValue(current.ServiceName, out service))
				{
					service = m_UnknownService;
				}
				return service;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Creates the status of each network of the configuration that has none yet.
		/// </summary>
		public static void CreateAdvertisementServices()
		{
			foreach(KeyValuePair<string, int> entry in AdvertisementHelper.Configuration.ListOfAdServices)
			{
				if(!m_Services.ContainsKey(entry.Key))
				{
					m_Services.Add(entry.Key, new AdvertisementService(new AdService(entry.Key, null, entry.Value)));
				}
			}
		}

		/// <summary>
		/// Stops timing the requests of every network.
		/// </summary>
		public static void StopAdvertisementTimerForAllServices()
		{
			foreach(AdvertisementService service in m_Services.Values)
			{
				service.StopAdvertisementTimer();
			}
			m_UnknownService.StopAdvertisementTimer();
		}
		#endregion
	}
}
