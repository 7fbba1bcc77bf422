using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Landano.Advertisements;
using Landano.Telemetry.Flurry;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using TelraTia.Swrve;
using TelraTia.Telemetry.Services;
using UnityEngine;

namespace TelraTia.Telemetry
{
    /// <summary>
    /// This class for processing collecting event data
    /// </summary>
    public static class LandanoTelemetry
    {
        #region Constants
        /// <summary>
        /// Saved under Application.persistentDataPath and rewritten on every recorded event name.
        /// </summary>
        private const string ALL_EVENTS_FILE_NAME = "TelemetryEvents.json";
        private const string DEBUG_KEY = "DEBUG";
        private const string GENERIC_TAG = "[generic]";
        private const string OBJECT_NAME = "LandanoTelemetryWrapper";
        private const string TYPE_KEY = "TYPE";
        private const string UNKNOWN = "UNKNOWN";
        #endregion

        #region Static Variables & Properties
        private static readonly char SLASH = Path.DirectorySeparatorChar;

        public static Hashtable m_TelemetryEventNames = new Hashtable();

        private static LandanoTelemetryWrapperConfiguration m_Configuration;

        /// <summary>
        /// Reported by GetTotalEventCurrentSession; no code here adds to it, so that count stays 0.
        /// </summary>
        private static HashSet<string> m_TelemetryEventCurrentSession = new HashSet<string>();

        /// <summary>
        /// Use a stack to keep track of the current level of context
        /// </summary>
        private static Stack<TelemetryContext> m_ContextStack = new Stack<TelemetryContext>();


        /// <summary>
        /// Sets to true if using telemetry generator version 3 and above
        /// </summary>
        private static bool m_UsingTelemetryGenerator3;

        /// <summary>
        /// Gets the cofiguration for Telemetry
        /// </summary>
        public static LandanoTelemetryWrapperConfiguration Configuration
        {
            get
            {
                if (m_Configuration == null)
                {
                    m_Configuration = DynamicConfiguration.Create<LandanoTelemetryWrapperConfiguration>();

                    // Loads the configuration settings
                    m_Configuration.Load();
                }

                return m_Configuration;
            }
        }
        #endregion

        #region Static Constructor
        /// <summary>
        /// Initialization runs on first use of any member and sets up services and the stored event
        /// names.
        /// </summary>
        static LandanoTelemetry()
        {
            Initialize();
        }

        #endregion

        /// <summary>
        /// Runs again on each configuration update, so services are created again and stored names
        /// reloaded each time.
        /// </summary>
        private static void Initialize()
        {
            TelemetryLocationInfo.Initialize();

            //since Telemetry Generator v3 (1.2.0 pkg) we add a "custom" field to the event. Only used by wallet events.
            Type type = typeof(global::Telemetry);
            // The generator version is detected by whether the Telemetry type has a
            // GeneratorVersion3 field.
            if (type.GetField("GeneratorVersion3") != null)
                m_UsingTelemetryGenerator3 = true;

            // Removing the handler before adding it keeps a single subscription however often
            // Initialize runs.
            Configuration.Updated -= OnConfigurationUpdated;
            Configuration.Updated += OnConfigurationUpdated;

            InitializeServices(OBJECT_NAME);
            LoadLoggedEvents();
        }

        #region Public Static API

        /// <summary>
        /// Sets the custom and generic properties of an event
        /// </summary>
        /// <param name="eventName">Event name</param>
        /// <param name="parameters">Event parameter properties</param>
        public static void LogEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
        {
            //Events without a "custom" parameter are prefixed with [generic]
            //so we can tell them apart from the events that carry it.
            //The [generic] flag is removed before posting to service.

            //This only applies with sdk v1.2.0 (Telemetry Generator v3) and above.

            if (m_UsingTelemetryGenerator3)
            {
                // With generator 3, a missing or null parameter table, or one without "custom",
                // gets the generic tag, so the recorded and allow-listed name is "[generic]Name".
                string value = string.Empty;
                if (parameters != null)
                {
                    if (!parameters.TryGetValue("custom", out value))
                        eventName = GENERIC_TAG + eventName;
                }
                else
                    eventName = GENERIC_TAG + eventName;
            }

            //We gather event names even if not whitelisted.  This way, If 
            //a new event name gets submitted in manually, we can always check 
            //the events list to see what data was trying to be logged.
            SaveEventNames(eventName, ignoreWhitelist);

            // The allow-list is matched against the tagged name; the tag is only removed
            // afterwards.
            if (IsEventWhitelisted(eventName, ignoreWhitelist))
            {
                //Remove generic tag from event name.  Used during debugging
                eventName = eventName.Replace(GENERIC_TAG, string.Empty);

                // Empty dot-separated segments become UNKNOWN: "a..b" becomes "a.UNKNOWN.b", and a
                // leading or trailing dot also gives an UNKNOWN segment.
                if (!string.IsNullOrEmpty(eventName) && eventName.Contains(".."))
                {
                    List<string> splitArray = new List<string>(eventName.Split('.'));

                    for (int i = 0; i < splitArray.Count; i++)
                    {
                        if (string.IsNullOrEmpty(splitArray[i]))
                        {
                            splitArray[i] = UNKNOWN;
                        }
                    }
                    eventName = string.Join(".", splitArray.ToArray());
                }

                foreach (TelemetryService telemetryService in TelemetryServiceManager.ListOfServices)
                {
                    // Each service can still decline the name through CanLogEvent after the
                    // allow-list has passed it.
                    if (telemetryService.IsEnabled && telemetryService.CanLogEvent(eventName))
                    {
                        telemetryService.LogEvent(eventName, parameters);
                    }
                }
            }

            // Called for every event, allowed or not; a blocked generator 3 event still carries
            // the generic tag here.
            AdvertisementHelper.ShowTelemetryInterstitial(eventName, "LogEvent");
        }

        /// <summary>
        /// Sets the custom and generic properties of an event
        /// </summary>
        /// <param name="telemetryEvent"></param>
        /// <param name="ignoreWhitelist"></param>
        public static void LogEvent(TelemetryEvent telemetryEvent, bool ignoreWhitelist = false)
        {
            LogEvent(telemetryEvent.EventName, telemetryEvent.GetParameters, ignoreWhitelist);
        }

        /// <summary>
        /// Sets the custom and generic properties explicitly for debug type
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="parameters"></param>
        public static void LogDebug(string typeName, Dictionary<string, string> parameters = null)
        {
            // When the caller passes a table, TYPE is added to that same table, which the caller
            // can see afterwards.
            if (parameters == null)
                parameters = new Dictionary<string, string>();

            if (!parameters.ContainsKey(TYPE_KEY))
                parameters.Add(TYPE_KEY, typeName);

            // DEBUG events always bypass the allow-list.
            LogEvent(DEBUG_KEY, parameters, true);
        }

        /// <summary>
        /// Starts an event time and set the custom paramters
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="parameters"></param>
        public static void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
        {
            //see LogEvent() for explanation
            if (m_UsingTelemetryGenerator3)
            {
                // Same tagging rule as LogEvent, so start and end calls only pair when both carry
                // "custom" or both lack it.
                string value = string.Empty;
                if (parameters != null) {
                    if (!parameters.TryGetValue("custom", out value))
                        eventName = GENERIC_TAG + eventName;
                }
                else
                    eventName = GENERIC_TAG + eventName;
            }

            SaveEventNames(eventName, ignoreWhitelist);

            if (IsEventWhitelisted(eventName, ignoreWhitelist))
            {
                //Remove generic tag from event name.  Used during debugging
                eventName = eventName.Replace(GENERIC_TAG, string.Empty);
                // Unlike LogEvent, empty name segments are not replaced and no per-service
                // CanLogEvent check is made here.
                TelemetryServiceManager.StartTimedEvent(eventName, parameters);
            }

            AdvertisementHelper.ShowTelemetryInterstitial(eventName, "StartTimedEvent");
        }

        /// <summary>
        /// Stops an event time and assigns the event time parameter for the event.
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="parameters"></param>
        public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = false)
        {
            //see LogEvent() for explanation
            if (m_UsingTelemetryGenerator3)
            {
                string value = string.Empty;
                if (parameters != null) {
                    if (!parameters.TryGetValue("custom", out value))
                        eventName = GENERIC_TAG + eventName;
                }
                else
                    eventName = GENERIC_TAG + eventName;
            }

            SaveEventNames(eventName, ignoreWhitelist);

            if (IsEventWhitelisted(eventName, ignoreWhitelist))
            {
                //Remove generic tag from event name.  Used during debugging
                eventName = eventName.Replace(GENERIC_TAG, string.Empty);
                TelemetryServiceManager.EndTimedEvent(eventName, parameters);
            }

            AdvertisementHelper.ShowTelemetryInterstitial(eventName, "EndTimedEvent");
        }

        /// <summary>
        /// Log an error event
        /// </summary>
        /// <param name="errorName"></param>
        /// <param name="message"></param>
        public static void LogError(string errorName, string message)
        {
            // Errors go only to Flurry and skip the allow-list and the event name record.
            FlurryTracking.Instance.LogError(errorName, message);
        }

        /// <summary>
        /// Handle page view
        /// </summary>
        public static void OnPageViewed()
        {
            FlurryTracking.Instance.LogPageView();
        }

        /// <summary>
        /// Log IAP events through telemetry service manager
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="price"></param>
        /// <param name="currency"></param>
        /// <param name="receipt"></param>
        /// <param name="transactionId"></param>
        public static void LogIAPEvent(string productId, double price, string currency, string receipt, string transactionId)
        {
            // Purchases skip the allow-list and the event name record and go to every enabled
            // service.
            foreach (TelemetryService telemetryService in TelemetryServiceManager.ListOfServices)
            {
                if (telemetryService.IsEnabled)
                {
                    telemetryService.LogIAPEvent(productId, price, currency, receipt, transactionId);
                }
            }

            AdvertisementHelper.ShowTelemetryInterstitial(TelemetryUtils.ProductNameFromID(productId), "LogPurchaseEvent");
        }               

        #region Context Handling

        /// <summary>
        /// Starts a context.
        /// </summary>
        /// <param name="telemetryContext"></param>
        public static void StartContext(TelemetryContext telemetryContext)
        {
            // Pushes the new context on the stack
            m_ContextStack.Push(telemetryContext);
        }

        /// <summary>
        /// Ends a context.
        /// </summary>
        public static void EndContext()
        {
            if (m_ContextStack.Count > 0)
            {
                // The context logs its events before it is popped, so during logging it is still
                // the current context.
                TelemetryContext telemetryContext = (TelemetryContext)m_ContextStack.Peek();
                telemetryContext.LogEvents();
                m_ContextStack.Pop();
            }
        }

        /// <summary>
        /// Clears all the contexts
        /// </summary>
        public static void ClearContext()
        {
            m_ContextStack.Clear();
        }

        /// <summary>
        /// Returns current context
        /// </summary>
        /// <returns></returns>
        public static TelemetryContext GetCurrentContext()
        {
            if (m_ContextStack.Count == 0)
            {
                UnityEngine.Debug.LogError("There is no context on the stack");
                return null;
            }

            return m_ContextStack.Peek();
        }

        /// <summary>
        /// Returns the names of all contexts on the stack, joined with dots
        /// </summary>
        /// <returns></returns>
        public static string GetFullContext()
        {
            StringBuilder sb = new StringBuilder();

            // Stack.ToArray puts the top first, so walking from the end gives outermost to
            // innermost, each name followed by a dot: "Menu.Shop.".
            for (int i = m_ContextStack.Count - 1; i >= 0; i--)
            {
                // ToArray builds a new array on every pass, which costs time proportional to the
                // square of the stack depth.
                TelemetryContext telemetryContext = (TelemetryContext)m_ContextStack.ToArray()[i];
                sb.AppendFormat("{0}.", telemetryContext.ContextName);
            }

            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Gets the path to stored logged event.
        /// </summary>
        /// <returns></returns>
        public static string GetTelemetryEventsFilePath()
        {
            return Application.persistentDataPath + SLASH + ALL_EVENTS_FILE_NAME;
        }

        /// <summary>
        /// Gets total count of events have been logged to date.
        /// </summary>
        /// <returns></returns>
        public static int GetTotalEventCounts()
        {
            // Counts distinct names recorded across sessions, including names loaded from the
            // stored file.
            return m_TelemetryEventNames.Count;
        }

        /// <summary>
        /// Gets total count of events logged in the current session.
        /// </summary>
        /// <returns></returns>
        public static int GetTotalEventCurrentSession()
        {
            return m_TelemetryEventCurrentSession.Count;
        }

        /// <summary>
        /// Sets the user property to dynamically return the value.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetUserProperty(string key, Func<string> value)
        {
            TelemetryServiceManager.SetUserProperty(key, value);
        }

        /// <summary>
        /// Adds a user property with the given parameters
        /// </summary>
        /// <param name="key"></param>
        /// <param name="parameters"></param>
        public static void AddUserProperty(string key, Dictionary<string, string> parameters)
        {
            TelemetryServiceManager.AddUserProperty(key, parameters);
        }

        /// <summary>
        /// Appends the given parameters to a user property
        /// </summary>
        /// <param name="key"></param>
        /// <param name="parameters"></param>
        public static void AppendUserProperty(string key, Dictionary<string, string> parameters)
        {
            TelemetryServiceManager.AppendUserProperty(key, parameters);
        }

        /// <summary>
        /// Sets the user property and caches the value for later.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetUserProperty(string key, string value)
        {
            TelemetryServiceManager.SetUserProperty(key, value);
        }

        /// <summary>
        /// Sets the user properties
        /// </summary>
        /// <param name="properties"></param>
        public static void SetUserProperties(IDictionary properties)
        {
            TelemetryServiceManager.SetUserProperties(properties);
        }

        /// <summary>
        /// Updates the user properties
        /// </summary>
        public static void UpdateUserProperties()
        {
            TelemetryServiceManager.UpdateUserProperties();
        }
        #endregion


        #region Utilities

        /// <summary>
        /// Initializes various services.
        /// </summary>
        private static void InitializeServices(string saveManagerKey)
        {
            // Flurry is only created when the configuration enables it; Amplitude and Swrve are
            // always created.
            if (Configuration.IsFlurryEnabled)
            {
                TelemetryServiceManager.CreateService<FlurryTelemetryService>(saveManagerKey);
            }

            TelemetryServiceManager.CreateService<Landano.Telemetry.Amplitude.AmplitudeTelemetryService>(saveManagerKey);

            var swrveService = TelemetryServiceManager.CreateService<SwrveTelemetryService>(saveManagerKey);

            swrveService.IsDebugEnabled = Configuration.IsServiceDebuggingEnabled;
            swrveService.IsLoggingEnabled = Configuration.IsServiceLoggingEnabled;
        }

        /// <summary>
        /// Loads the logged events info from the storage
        /// </summary>
        private static void LoadLoggedEvents()
        {
            if (File.Exists(GetTelemetryEventsFilePath()))
            {
                // If the file holds no table, the decoded result is null and the names already in
                // memory are kept. Non-table JSON makes the cast throw.
                Hashtable telemetryEvents = (Hashtable)LandanoJson.jsonDecode(File.ReadAllText(GetTelemetryEventsFilePath()));

                if (telemetryEvents != null)
                    m_TelemetryEventNames = telemetryEvents;
            }
        }

        /// <summary>
        /// Checks if the current event is in white list or not
        /// </summary>
        /// <param name="eventName"></param>
        /// <returns></returns>
        private static bool IsEventWhitelisted(string eventName, bool ignoreWhitelist = false)
        {
            // An event passes when the caller bypasses the list, when the list is disabled, or
            // when the exact name is listed.
            return ignoreWhitelist || !Configuration.IsWhitelistEnabled ||
                Configuration.EventsWhitelist.Contains(eventName);
        }

        /// <summary>
        /// Raised when the configuration is updated.
        /// </summary>
        /// <param name="configuration"></param>
        private static void OnConfigurationUpdated(DynamicConfiguration configuration)
        {
            Initialize();
        }

        /// <summary>
        /// Save the event name that can be retrieve to use in the console window
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="ignoreWhitelist"></param>
        private static void SaveEventNames(string eventName, bool ignoreWhitelist)
        {
            if (Configuration.IsEventNameCollectionEnabled)
            {
                if (!m_TelemetryEventNames.ContainsKey(eventName))
                {
                    // Stores 1 when the latest call bypassed the allow-list and 0 otherwise; the
                    // latest call overwrites the earlier value.
                    m_TelemetryEventNames.Add(eventName, (ignoreWhitelist == true ? 1 : 0));
                }
                else
                {
                    m_TelemetryEventNames[eventName] = (ignoreWhitelist == true ? 1 : 0);
                }

                // The whole table is encoded and written synchronously on every call while name
                // collection is enabled.
                string jsonEvent = LandanoJson.jsonEncode(m_TelemetryEventNames, true, false);
                File.WriteAllText(GetTelemetryEventsFilePath(), jsonEvent);
            }
        }
        #endregion
    }
}
