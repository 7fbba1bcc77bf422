using System.Collections;
using System.Collections.Generic;

using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace TelraTia.Telemetry
{
	/// <summary>
	/// The remote switches of telemetry, from the "LandanoTelemetryWrapper" remote configuration: which services run,
	/// their debug output, the allow-list of events and the record of event names. A key the file lacks keeps the value
	/// it had, its default until a file sets it.
	/// </summary>
	public class LandanoTelemetryWrapperConfiguration : SwrveDynamicConfiguration
	{
		#region Constants
		private const string CONFIG_FILENAME = "LandanoTelemetryWrapper";

		private static class Keys
		{
			public const string FLURRY_ENABLED = "FlurryEnabled";
			public const string SERVICE_DEBUGGING_ENABLED = "ServiceDebuggingEnabled";
			public const string SERVICE_LOGGING_ENABLED = "ServiceLoggingEnabled";
			public const string WHITELIST_ENABLED = "WhitelistEnabled";
			public const string EVENTS_WHITELIST = "EventsWhitelist";
			public const string EVENT_NAME_COLLECTION_ENABLED = "EventNameCollectionEnabled";
		}
		#endregion

		#region Vars
		private bool m_IsFlurryEnabled;
		private bool m_IsServiceDebuggingEnabled;
		private bool m_IsServiceLoggingEnabled = true;
		private bool m_IsWhitelistEnabled;
		private List<string> m_EventsWhitelist = new List<string>();
		private bool m_IsEventNameCollectionEnabled;
		#endregion

		#region Public properties
		/// <summary>
		/// Whether events also go to Flurry. Off by default.
		/// </summary>
		public bool IsFlurryEnabled
		{
			get
			{
				return m_IsFlurryEnabled;
			}
		}

		/// <summary>
		/// Whether the services write their debug output. Off by default.
		/// </summary>
		public bool IsServiceDebuggingEnabled
		{
			get
			{
				return m_IsServiceDebuggingEnabled;
			}
		}

		/// <summary>
		/// Whether the services log the timed events they measure. On by default.
		/// </summary>
		public bool IsServiceLoggingEnabled
		{
			get
			{
				return m_IsServiceLoggingEnabled;
			}
		}

		/// <summary>
		/// Whether only the events of <see cref="EventsWhitelist"/> are sent. Off by default.
		/// </summary>
		public bool IsWhitelistEnabled
		{
			get
			{
				return m_IsWhitelistEnabled;
			}
		}

		/// <summary>
		/// The names of the events that are sent while the allow-list is on. Empty by default.
		/// </summary>
		public List<string> EventsWhitelist
		{
			get
			{
				return m_EventsWhitelist;
			}
		}

		/// <summary>
		/// Whether the name of every event is recorded in a file on the device. Off by default.
		/// </summary>
		public bool IsEventNameCollectionEnabled
		{
			get
			{
				return m_IsEventNameCollectionEnabled;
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
			m_IsFlurryEnabled = values.GetValue(Keys.FLURRY_ENABLED, m_IsFlurryEnabled);
			m_IsServiceDebuggingEnabled = values.GetValue(Keys.SERVICE_DEBUGGING_ENABLED, m_IsServiceDebuggingEnabled);
			m_IsServiceLoggingEnabled = values.GetValue(Keys.SERVICE_LOGGING_ENABLED, m_IsServiceLoggingEnabled);
			m_IsWhitelistEnabled = values.GetValue(Keys.WHITELIST_ENABLED, m_IsWhitelistEnabled);
			m_IsEventNameCollectionEnabled = values.GetValue(Keys.EVENT_NAME_COLLECTION_ENABLED, m_IsEventNameCollectionEnabled);

			ArrayList whitelist = values.GetValue<ArrayList>(Keys.EVENTS_WHITELIST, null);
			if(whitelist != null)
			{
				m_EventsWhitelist = new List<string>();
				foreach(object eventName in whitelist)
				{
					m_EventsWhitelist.Add(eventName as string);
				}
			}
		}
		#endregion
	}
}
