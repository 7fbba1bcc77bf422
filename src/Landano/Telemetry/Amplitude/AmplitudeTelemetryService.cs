/*
 * Telemetry service that sends events, purchases and user properties to Amplitude through
 * AmplitudeWrapper and its configuration. Initialize subscribes to configuration responses, and
 * each response re-runs SetEnabled so the enabled state follows TelemetryEnabled. User properties
 * set or removed here are staged in a static dictionary. They are sent only by
 * UpdateUserProperties, once the wrapper is initialized. CanLogEvent combines the configured
 * whitelist and blacklist.
 */
namespace Landano.Telemetry.Amplitude
{
    using System.Collections.Generic;

    using TelraTia.Configurations;

    using Debug = TelraTia.Debug;
    
    using TelemetryService = TelraTia.Telemetry.Services.TelemetryService;

    public class AmplitudeTelemetryService : TelemetryService
    {
		#region CONST

        public const string SERVICE_NAME = "Amplitude";

        private const string DEBUG_TAG = "AMPLITUDE_TELEMETRY_SERVICE";

		#endregion


		#region FIELDS (STATIC)

        /// <summary>
        /// Static, so it is shared by every instance of the service.
        /// </summary>
        private static readonly Dictionary<string, object> m_UserProperties = new Dictionary<string, object>();

		#endregion


		#region PROPERTIES

        #region override

        public override string Name
        {
            get { return SERVICE_NAME; }
        }

		#endregion

		#endregion


		#region METHODS

        #region override

        /// <summary>
        /// Whatever the base does with the argument, m_IsEnabled ends up equal to TelemetryEnabled.
        /// Reading Configuration also creates and loads it on first use.
        /// </summary>
        protected override void SetEnabled(bool isEnabled)
        {
            base.SetEnabled(isEnabled);
            m_IsEnabled = AmplitudeWrapper.Configuration.TelemetryEnabled;
        }

        public override void Initialize(string saveManagerKey)
        {
            // The guard keeps a second call from adding another response handler.
            if (m_IsInitialized) return;

            AmplitudeWrapper.Configuration.ServerResponseReceived += OnServerResponseReceived;
            base.Initialize(saveManagerKey);
        }

        // Timed Event

        public override void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
        }

        public override void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
        }

        // User Properties

        public override void AddUserProperty(string key, Dictionary<string, string> parameters)
        {
            // ToObjValue returns a reused dictionary, so its content holds only for this call.
            global::Amplitude.Instance.addUserProperty(key, parameters.ToObjValue());
        }

        public override void AppendUserProperty(string key, Dictionary<string, string> parameters)
        {
            global::Amplitude.Instance.appendUserProperty(key, parameters.ToObjValue());
        }

        public override void RemoveUserProperty(string key)
        {
            if (!string.IsNullOrEmpty(key) && m_UserProperties.ContainsKey(key))
            {
                m_UserProperties.Remove(key);
            }
        }

        public override void SetUserProperty(string key, string value)
        {
            // An empty key or a null value is ignored. The change reaches Amplitude only on the
            // next UpdateUserProperties.
            if (!string.IsNullOrEmpty(key) && value != null)
            {
                m_UserProperties[key] = value;
            }
        }

        public override void UpdateUserProperties()
        {
            // Before the SDK is initialized, the staged properties stay local and are sent on a
            // later call.
            if (AmplitudeWrapper.Initialized)
            {
                global::Amplitude.Instance.setUserProperties(m_UserProperties);
            }
        }

        // Event

        public override bool CanLogEvent(string eventName)
        {
            // An event is allowed when it passes the whitelist and is not blacklisted. With
            // whitelist [a] and blacklist [a], event a is refused. With an empty whitelist and
            // blacklist [b], b is refused and c is allowed.
            var retVal =
                IsEventWhiteListedInService(eventName) &&
                !IsEventBlackListedInService(eventName);

            return retVal;
        }

        private bool IsEventWhiteListedInService(string eventName)
        {
            var whitelist = AmplitudeWrapper.Configuration.TelemetryWhitelist;
            var retVal = true; //event will be logged, up to this point

            // An empty whitelist allows every event.
            if (whitelist.Count > 0)
            {
                retVal = whitelist.Contains(eventName);
            }

            return retVal;
        }

        public bool IsEventBlackListedInService(string eventName)
        {
            var blacklist = AmplitudeWrapper.Configuration.TelemetryBlacklist;
            var retVal = false; //default, event wont be logged unless its not blacklisted

            if (blacklist.Count > 0)
            {
                retVal = blacklist.Contains(eventName);
            }

            return retVal;
        }

        public override void LogEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            AmplitudeWrapper.LogEvent(eventName, parameters);
        }

        public override void LogIAPEvent(string productId, double price, string currency, string receipt, string transactionId)
        {
            if (AmplitudeWrapper.Configuration.PurchaseTrackingEnabled)
            {
                // Recorded as a single unit at the given price, and only when purchase tracking is
                // enabled.
                global::Amplitude.Instance.logRevenue(productId, 1, price, receipt, transactionId);
            }
        }

		#endregion

		#endregion


		#region METHODS (CALLBACKS)

        private void OnServerResponseReceived(DynamicConfiguration configuration)
        {
            SetEnabled(m_IsEnabled);
        }

		#endregion
    }
}
