/*
 * Reads the Amplitude options from a JSON configuration into fields that the wrapper and the
 * telemetry service read through getters. LoadFromJsonFile takes each scalar from the file's
 * hashtable, with its Defaults constant as the fallback. It appends the whitelist and blacklist
 * entries to the default lists, then merges the tracking options over the shared ignore list. On a
 * null or empty file nothing is assigned, so the fields keep earlier values, which before any load
 * are false and null. Keys and Defaults pair by name, so a new option needs an entry in both and a
 * line in LoadFromJsonFile.
 */
namespace Landano.Telemetry.Amplitude
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TelraTia;
    using TelraTia.Configurations;
    using TelraTia.JsonUtilities;
    using Debug = TelraTia.Debug;

    public class AmplitudeConfiguration : SwrveDynamicConfiguration
    {
		#region CONSTS

        private const string CONFIG_FILENAME = "Amplitude";

        /// <summary>
        /// Fallback values used when a key is absent. The three collections are static instances
        /// shared by every configuration.
        /// </summary>
        private static class Defaults
        {
            public const bool   ENABLED                  = false;
            public const bool   PURCHASE_TRACKING_ENABLED= false;
            public const bool   DEBUG_LOGGING            = false;
            public const string API_KEY                  = "";
            public const string INTERNAL_DEV_API_KEY     = "";
            public const bool   TRACK_SESSION            = false;
            public const bool   TELEMETRY_ENABLED        = false;

            public static Hashtable TRACKING_OPTIONS   = new Hashtable { };
            public static List<string> TELEMETRY_WHITELIST = new List<string>() { };
            public static List<string> TELEMETRY_BLACKLIST = new List<string>() { };
        }

        /// <summary>
        /// Names of the entries read from the file's top-level hashtable.
        /// </summary>
        private static class Keys
        {
            public const string ENABLED                  = "Enabled";
            public const string PURCHASE_TRACKING_ENABLED= "PurchaseTrackingEnabled";
            public const string API_KEY                  = "ApiKey";
            public const string DEBUG_LOGGING            = "DebugLogging";
            public const string TRACK_SESSION            = "TrackSession";
            public const string TRACKING_OPTIONS         = "TrackingOptions";
            public const string TELEMETRY_ENABLED        = "TelemetryEnabled";
            public const string TELEMETRY_WHITELIST      = "TelemetryWhitelist";
            public const string TELEMETRY_BLACKLIST      = "TelemetryBlacklist";
            public const string INTERNAL_DEV_API_KEY     = "InternalDevApiKey";
        }

		#endregion


		#region FIELDS

        private bool                    m_Enabled;
        private bool                    m_PurchaseTrackingEnabled;
        private string                  m_ApiKey;
        private string                  m_InternalDevApiKey;
        private bool                    m_DebugLogging;
        private bool                    m_TrackSessionEvents;
        private bool                    m_TelemetryEnabled;
        /// <summary>
        /// Maps each tracking option name to its flag. After a load this is the same dictionary
        /// object as AmplitudeIgnoreUserProperty.USER_PROPERTY_IGNORE_LIST.
        /// </summary>
        private Dictionary<string, bool>m_TrackingOptions;
        private List<string>            m_TelemetryWhitelist;
        private List<string>            m_TelemetryBlacklist;

		#endregion


		#region PROPERTIES

        /// <summary>
        /// Caching is turned off for this configuration.
        /// </summary>
        protected override bool IsCacheEnabled
        {
            get { return false; }
        }

        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }

        public bool Enabled
        {
            get { return m_Enabled; }
        }

        public bool PurchaseTrackingEnabled
        {
            get { return m_PurchaseTrackingEnabled; }
        }

        public bool DebugLogging
        {
            get { return m_DebugLogging; }
        }

        public bool TrackSessionEvents
        {
            get { return m_TrackSessionEvents; }
        }

        public bool TelemetryEnabled
        {
            get { return m_TelemetryEnabled; }
        }

        public Dictionary<string, bool> TrackingOptions
        {
            get { return m_TrackingOptions; }
        }

        public List<string> TelemetryWhitelist
        {
            get { return m_TelemetryWhitelist; }
        }

        public List<string> TelemetryBlacklist
        {
            get { return m_TelemetryBlacklist; }
        }

        public string ApiKey
        {
            get { return m_ApiKey; }
        }

        public string InternalDevApiKey
        {
            get { return m_InternalDevApiKey; }
        }

		#endregion


		#region METHODS

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // The count check makes an empty file leave every field untouched, just as a null file
            // does.
            if (jsonFile != null && jsonFile.Values.Count > 0)
            {
                var hashTable = jsonFile.Values;

                if (hashTable != null)
                {
                    m_Enabled               = hashTable.GetValue(Keys.ENABLED, Defaults.ENABLED);
                    m_PurchaseTrackingEnabled= hashTable.GetValue(Keys.PURCHASE_TRACKING_ENABLED, Defaults.PURCHASE_TRACKING_ENABLED);
                    m_ApiKey                = hashTable.GetValue(Keys.API_KEY, Defaults.API_KEY);
                    m_InternalDevApiKey     = hashTable.GetValue(Keys.INTERNAL_DEV_API_KEY, Defaults.INTERNAL_DEV_API_KEY);
                    m_DebugLogging          = hashTable.GetValue(Keys.DEBUG_LOGGING, Defaults.DEBUG_LOGGING);
                    m_TrackSessionEvents    = hashTable.GetValue(Keys.TRACK_SESSION, Defaults.TRACK_SESSION);
                    m_TelemetryEnabled      = hashTable.GetValue(Keys.TELEMETRY_ENABLED, Defaults.TELEMETRY_ENABLED);

                    // These assignments take the static default lists themselves, not copies. The
                    // entries added below therefore go into lists shared by all instances, and
                    // they remain there on a later load.
                    m_TelemetryWhitelist = Defaults.TELEMETRY_WHITELIST;
                    m_TelemetryBlacklist = Defaults.TELEMETRY_BLACKLIST;

                    if (hashTable.Contains(Keys.TELEMETRY_WHITELIST))
                    {
                        // A null entry casts to null and is skipped by the check below. Each
                        // element goes through 'as string', so a non-string element is added as
                        // null.
                        var telemetryWhitelist = (ArrayList)hashTable[Keys.TELEMETRY_WHITELIST];
                        if (telemetryWhitelist != null)
                        {
                            //add to whitelist
                            for (int i = 0; i < telemetryWhitelist.Count; i++)
                            {
                                m_TelemetryWhitelist.Add(telemetryWhitelist[i] as string);
                            }
                        }
                    }

                    // Follows the same pattern as the whitelist, appending entries to the shared
                    // default list.
                    if (hashTable.Contains(Keys.TELEMETRY_BLACKLIST))
                    {
                        var telemetryBlackList = (ArrayList)hashTable[Keys.TELEMETRY_BLACKLIST];
                        if (telemetryBlackList!= null)
                        {
                            //add to blacklist
                            for (int i = 0; i < telemetryBlackList.Count; i++)
                            {
                                m_TelemetryBlacklist.Add(telemetryBlackList[i] as string);
                            }
                        }
                    }

                    //load the tracking options
                    var trackingOptions = hashTable.GetValue(Keys.TRACKING_OPTIONS, Defaults.TRACKING_OPTIONS).ToDictionary<string, bool>(Convert.ToBoolean);

                    // The file's values were converted with Convert.ToBoolean just above. The
                    // ignore list is taken as the base, so any option the file omits keeps its
                    // true default.
                    m_TrackingOptions = AmplitudeIgnoreUserProperty.USER_PROPERTY_IGNORE_LIST;

                    //update ignored properties from config
                    foreach (KeyValuePair<string, bool> item in trackingOptions)
                    {
                        // Entries with a null or empty key are skipped; the others overwrite or
                        // add. For example, a file option disableCity=false sets that flag false
                        // and leaves the other four true, while an unlisted key is added as a new
                        // entry.
                        if (!string.IsNullOrEmpty(item.Key))
                        {
                            m_TrackingOptions[item.Key] = item.Value;
                        }
                    }
                }
            }
        }

		#endregion
    }
}
