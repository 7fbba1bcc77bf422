using Landano.Advertisements;
using Landano.Advertisements.Configurations;
using TelraTia.Configurations;
using UnityEngine;

namespace Landano.Chartboost
{
	/// <summary>
	/// The Chartboost ad network: <see cref="Load"/> registers it with <see cref="AdvertisementHelper"/> under
	/// <see cref="SERVICE_NAME"/>; once its SDK has started, the helper is told, so that it can report the ads ready.
	/// </summary>
	public class CBWrapper : AdWrapper
	{
		#region Constants
		/// <summary>
		/// The service name of the network, as the ads configuration names it.
		/// </summary>
		public const string SERVICE_NAME = "CHARTBOOST";
		#endregion

		#region Vars
		private CBConfiguration m_Configuration;
		#endregion

		#region Public properties
		public override AdWrapperConfiguration Configuration
		{
			get
			{
				return m_Configuration;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Loads the network's configuration and registers the network; the helper starts it once the ads
		/// configuration has arrived (at once when it already has).
		/// </summary>
		public static void Load()
		{
			CBWrapper wrapper = new CBWrapper();
			wrapper.m_Configuration = DynamicConfiguration.Create<CBConfiguration>();
			wrapper.m_Configuration.Load();
			AdvertisementHelper.RegisterAdvertisement(wrapper, SERVICE_NAME);
			AdvertisementHelper.InitializeServices();
		}

		public override bool IsAdsSDK()
		{
			return true;
		}

		/// <summary>
		/// Starts the SDK.
		/// </summary>
		public override void Initialize()
		{
			ChartboostSDK.Chartboost.DidInitialize += OnDidInitialize;
			ChartboostSDK.Chartboost.Initialize();
		}
		#endregion

		#region Protected Methods
		protected override AdHandler CreateHandler()
		{
			return new GameObject(typeof(CBAdHandler).Name).AddComponent<CBAdHandler>();
		}
		#endregion

		#region Private Methods
		private void OnDidInitialize(bool success)
		{
			ChartboostSDK.Chartboost.DidInitialize -= OnDidInitialize;
			m_Initialized = success;
			if(success)
			{
				AdvertisementHelper.UpdateReadyStatus();
			}
		}
		#endregion
	}
}
