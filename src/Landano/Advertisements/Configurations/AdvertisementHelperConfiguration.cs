using System;
using System.Collections;
using System.Collections.Generic;
using TelraTia.AgeGates;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace Landano.Advertisements.Configurations
{
	/// <summary>
	/// The remote switches of the ads, from the "AdvertisementHelper" remote configuration: whether ads show, the ad
	/// networks by priority ("AdServices": {"NAME": priority}, the lowest value tried first), the placements that
	/// show none and the telemetry events that show one, the ads warning, and the age rules. A key the file lacks keeps
	/// the value it had: ads off and no networks until a file sets them.
	/// </summary>
	public class AdvertisementHelperConfiguration : SwrveDynamicConfiguration
	{
		#region Constants
		private const string CONFIG_FILENAME = "AdvertisementHelper";

		private static class Keys
		{
			public const string ENABLED = "Enabled";
			public const string AD_SERVICES = "AdServices";
			public const string DISABLED_LOCATIONS = "DisabledLocations";
			public const string ENABLED_TELEMETRY_LOCATIONS = "EnabledTelemetryLocations";
			public const string FILTER_ACTIONS = "FilterActions";
			public const string ADVERTISEMENT_WARNING_ENABLED = "AdvertisementWarningEnabled";
			public const string ADVERTISEMENT_WARNING_SHOW_ONCE = "AdvertisementWarningShowOnce";
			public const string ADVERTISEMENT_WARNING_FREQUENCY = "AdvertisementWarningFrequency";
			public const string WARNING_VIEW_ACTION = "WarningViewAction";
			public const string EXIT_ON_ADVERTISEMENT_AGE_GATE_FAIL = "ExitOnAdvertisementAgeGateFail";
			public const string REMOVE_ADVERTISEMENT_ON_AGE_GATE_FAIL = "RemoveAdvertisementOnAgeGateFail";
			public const string CHALLENGE_TYPE = "ChallengeType";
			public const string REMOVE_STORE_ADVERTISEMENT_TEXT = "RemoveStoreAdvertisementText";
			public const string ADULTHOOD_AGE = "AdulthoodAge";
			public const string REMOVE_ADS_BANNER_OVERRIDE_KEY = "RemoveAdsBannerOverrideKey";
			public const string INTRO_ADVERTISEMENT_TIME_OUT_TIME = "IntroAdvertisementTimeOutTime";
		}
		#endregion

		#region Vars
		private bool m_Enabled;
		private Dictionary<string, int> m_ListOfAdServices = new Dictionary<string, int>();
		private List<string> m_ListOfDisabledLocations = new List<string>();
		private List<string> m_ListOfEnabledTelemetryLocations = new List<string>();
		private Hashtable m_FilterActions = new Hashtable();
		private bool m_AdvertisementWarningEnabled;
		private bool m_AdvertisementWarningShowOnce;
		private int m_AdvertisementWarningFrequency;
		private AdvertisementAdConfig.eWarningViewAction m_WarningViewAction = AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX;
		private bool m_ExitOnAdvertisementAgeGateFail;
		private bool m_RemoveAdvertisementOnAgeGateFail;
		private AgeGate.eChallengeType m_ChallengeType = AgeGate.eChallengeType.DEFAULT;
		private bool m_RemoveStoreAdvertisementText;
		private int m_AdulthoodAge = 18;
		private string m_RemoveAdsBannerOverrideKey = string.Empty;
		private int m_IntroAdvertisementTimeOutTime = 5;
		#endregion

		#region Public properties
		/// <summary>
		/// Whether ads show. Off by default.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return m_Enabled;
			}
		}

		/// <summary>
		/// The names of the ad networks.
		/// </summary>
		public List<string> AdServices
		{
			get
			{
				return new List<string>(m_ListOfAdServices.Keys);
			}
		}

		/// <summary>
		/// The ad networks with their priorities.
		/// </summary>
		public IEnumerable<KeyValuePair<string, int>> ListOfAdServices
		{
			get
			{
				return m_ListOfAdServices;
			}
		}

		/// <summary>
		/// The placements that show no ad.
		/// </summary>
		public ICollection<string> ListOfDisabledLocations
		{
			get
			{
				return m_ListOfDisabledLocations;
			}
		}

		/// <summary>
		/// The telemetry events that show an ad, the event's name being the placement.
		/// </summary>
		public ICollection<string> ListOfEnabledTelemetryLocations
		{
			get
			{
				return m_ListOfEnabledTelemetryLocations;
			}
		}

		/// <summary>
		/// Filters by action: each action's table lists its "Countries".
		/// </summary>
		public Hashtable FilterActions
		{
			get
			{
				return m_FilterActions;
			}
		}

		public bool AdvertisementWarningEnabled
		{
			get
			{
				return m_AdvertisementWarningEnabled;
			}
		}

		public bool AdvertisementWarningShowOnce
		{
			get
			{
				return m_AdvertisementWarningShowOnce;
			}
		}

		public int AdvertisementWarningFrequency
		{
			get
			{
				return m_AdvertisementWarningFrequency;
			}
		}

		public AdvertisementAdConfig.eWarningViewAction WarningViewAction
		{
			get
			{
				return m_WarningViewAction;
			}
		}

		public bool ExitOnAdvertisementAgeGateFail
		{
			get
			{
				return m_ExitOnAdvertisementAgeGateFail;
			}
		}

		public bool RemoveAdvertisementOnAgeGateFail
		{
			get
			{
				return m_RemoveAdvertisementOnAgeGateFail;
			}
		}

		public AgeGate.eChallengeType ChallengeType
		{
			get
			{
				return m_ChallengeType;
			}
		}

		public bool RemoveStoreAdvertisementText
		{
			get
			{
				return m_RemoveStoreAdvertisementText;
			}
		}

		/// <summary>
		/// The age from which a player counts as an adult. 18 by default.
		/// </summary>
		public int AdulthoodAge
		{
			get
			{
				return m_AdulthoodAge;
			}
		}

		public string RemoveAdsBannerOverrideKey
		{
			get
			{
				return m_RemoveAdsBannerOverrideKey;
			}
		}

		/// <summary>
		/// The seconds the intro waits for its ad. 5 by default.
		/// </summary>
		public int IntroAdvertisementTimeOutTime
		{
			get
			{
				return m_IntroAdvertisementTimeOutTime;
			}
		}
		#endregion

		#region Protected properties
		protected override string Key
		{
			get
			{
				return CONFIG_FILENAME;
			}
		}
		#endregion

		#region Protected Methods
		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if(jsonFile == null)
			{
				return;
			}

			Hashtable values = jsonFile.Values;
			m_Enabled = values.GetValue(Keys.ENABLED, m_Enabled);
			Hashtable adServices = values.GetValue<Hashtable>(Keys.AD_SERVICES, null);
			if(adServices != null)
			{
				m_ListOfAdServices = adServices.ToDictionary<string, int>(Convert.ToInt32);
			}
			m_ListOfDisabledLocations = GetList(values, Keys.DISABLED_LOCATIONS, m_ListOfDisabledLocations);
			m_ListOfEnabledTelemetryLocations = GetList(values, Keys.ENABLED_TELEMETRY_LOCATIONS, m_ListOfEnabledTelemetryLocations);
			m_FilterActions = values.GetValue(Keys.FILTER_ACTIONS, m_FilterActions);
			m_AdvertisementWarningEnabled = values.GetValue(Keys.ADVERTISEMENT_WARNING_ENABLED, m_AdvertisementWarningEnabled);
			m_AdvertisementWarningShowOnce = values.GetValue(Keys.ADVERTISEMENT_WARNING_SHOW_ONCE, m_AdvertisementWarningShowOnce);
			m_AdvertisementWarningFrequency = values.GetValue(Keys.ADVERTISEMENT_WARNING_FREQUENCY, m_AdvertisementWarningFrequency);
			Enum.TryParse(values.GetValue(Keys.WARNING_VIEW_ACTION, m_WarningViewAction.ToString()), out m_WarningViewAction);
			m_ExitOnAdvertisementAgeGateFail = values.GetValue(Keys.EXIT_ON_ADVERTISEMENT_AGE_GATE_FAIL, m_ExitOnAdvertisementAgeGateFail);
			m_RemoveAdvertisementOnAgeGateFail = values.GetValue(Keys.REMOVE_ADVERTISEMENT_ON_AGE_GATE_FAIL, m_RemoveAdvertisementOnAgeGateFail);
			Enum.TryParse(values.GetValue(Keys.CHALLENGE_TYPE, m_ChallengeType.ToString()), out m_ChallengeType);
			m_RemoveStoreAdvertisementText = values.GetValue(Keys.REMOVE_STORE_ADVERTISEMENT_TEXT, m_RemoveStoreAdvertisementText);
			m_AdulthoodAge = values.GetValue(Keys.ADULTHOOD_AGE, m_AdulthoodAge);
			m_RemoveAdsBannerOverrideKey = values.GetValue(Keys.REMOVE_ADS_BANNER_OVERRIDE_KEY, m_RemoveAdsBannerOverrideKey);
			m_IntroAdvertisementTimeOutTime = values.GetValue(Keys.INTRO_ADVERTISEMENT_TIME_OUT_TIME, m_IntroAdvertisementTimeOutTime);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The texts of a JSON array, or the current list when the key is missing.
		/// </summary>
		private static List<string> GetList(Hashtable values, string key, List<string> current)
		{
			ArrayList array = values.GetValue<ArrayList>(key, null);
			if(array == null)
			{
				return current;
			}
			List<string> list = new List<string>();
			foreach(object item in array)
			{
				list.Add(item as string);
			}
			return list;
		}
		#endregion
	}
}
