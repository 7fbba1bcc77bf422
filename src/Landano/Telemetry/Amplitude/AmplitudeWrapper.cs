/*
 * Static holder of the Amplitude configuration and SDK state. Load creates the configuration once
 * and subscribes to its server responses. The first response that finds Amplitude enabled
 * initializes the SDK, sets user properties and starts counting purchases. Until then Initialized
 * is false and LogEvent drops events.
 */
namespace Landano.Telemetry.Amplitude
{
    using System;
    using UnityEngine;
    using TelraTia.Configurations;
    using TelraTia.UnityIAP;
    using TelraTia.UnityIAP.Products;
    using Debug = TelraTia.Debug;
    using System.Collections.Generic;

    public class AmplitudeWrapper
    {
		#region CONST

        private const string    FIRST_INSTALL_DATE_KEY          = "FIRST_INSTALL_DATE";
        private const string    TOTAL_NUMBER_OF_SESSION_KEY     = "TOTAL_NB_SESSIONS";
        private const string    TOTAL_AMOUNT_SPENT_KEY          = "TOTAL_AMOUNT_SPENT";
        private const string    TOTAL_NUMBER_OF_TRANSACTIONS_KEY= "TOTAL_NB_TRANSACTION";
        private const string    DATE_FORMAT                     = "dd/MM/yyyy";
        private const string    TOTAL_USER_REVENUE_SAVE_KEY     = "TotalAmountSpentInStore";

		#endregion


		#region FIELDS

        private static AmplitudeConfiguration   m_Configuration     = null;
        private static bool                     m_Initialized       = false;

		#endregion


		#region PROPERTIES (STATIC)

        public static AmplitudeConfiguration Configuration
        {
            get
            {
                // Reading the property creates and loads the configuration on first access.
                Load();
                return m_Configuration;
            }
        }

        public static bool Initialized
        {
            get { return m_Initialized; }
        }

		#endregion


		#region METHODS

        /// <summary>
        /// Finalizer that resets the static state, so a later Load creates and subscribes a new
        /// configuration.
        /// </summary>
        ~AmplitudeWrapper()
        {
            m_Initialized = false;

            Store.PurchaseSucceeded -= OnPurchaseSucceeded;
            if (m_Configuration != null)
            {
                m_Configuration.ServerResponseReceived -= OnServerResponseReceived;
                m_Configuration = null;
            }
        }

		#endregion


		#region METHODS (STATIC)

        public static void Load()
        {
            if (m_Configuration == null)
            {
                m_Configuration = ScriptableObject.CreateInstance<AmplitudeConfiguration>();
                // The handler is attached before Load so that a response raised during loading
                // reaches it.
                m_Configuration.ServerResponseReceived += OnServerResponseReceived;
                m_Configuration.Load();
            }
        }

        public static void LogEvent(string eventName, Dictionary<string, string> eventProperties)
        {
            // Events logged before initialization are discarded, not queued.
            if (!m_Initialized) return;

            // Null or empty properties use the name-only overload.
            if (eventProperties != null && eventProperties.Count > 0)
            {
                global::Amplitude.Instance.logEvent(eventName, eventProperties.ToObjValue());
            }
            else
            {
                global::Amplitude.Instance.logEvent(eventName);
            }
        }

        #region callback

        private static void OnServerResponseReceived(DynamicConfiguration configuration = null)
        {
            // m_Initialized is set first, so later responses skip this block and the purchase
            // handler is attached only once. If Enabled is false nothing happens, and a later
            // response can still initialize.
            if (m_Configuration.Enabled && !m_Initialized)
            {
                m_Initialized = true;
                var apiKey = m_Configuration.ApiKey;

                // Internal devices use the separate internal key.
                if (HardwareManager.Instance.IsInternalDevice)
                {
                    apiKey = m_Configuration.InternalDevApiKey;
                }

                global::Amplitude.Instance.setTrackingOptions(m_Configuration.TrackingOptions);
                global::Amplitude.Instance.init(apiKey);
                global::Amplitude.Instance.logging = m_Configuration.DebugLogging;
                global::Amplitude.Instance.trackSessionEvents(m_Configuration.TrackSessionEvents);

                // Records the UTC day as day/month/year only if the property is not yet set. It
                // also adds one to the session total on every initialization.
                global::Amplitude.Instance.setOnceUserProperty(FIRST_INSTALL_DATE_KEY, DateTime.UtcNow.Date.ToString(DATE_FORMAT));
                global::Amplitude.Instance.addUserProperty(TOTAL_NUMBER_OF_SESSION_KEY, 1);
                Store.PurchaseSucceeded += OnPurchaseSucceeded;
            }
        }

        private static void OnPurchaseSucceeded(StoreProduct product)
        {
            // Price is sent as a number, so the total is incremented regardless of the current
            // culture.
            global::Amplitude.Instance.addUserProperty(TOTAL_AMOUNT_SPENT_KEY, product.Price);
            // Each successful purchase also adds one to the transaction count.
            global::Amplitude.Instance.addUserProperty(TOTAL_NUMBER_OF_TRANSACTIONS_KEY, 1);
        }

		#endregion

		#endregion
    }
}
