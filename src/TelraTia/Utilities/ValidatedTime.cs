using System;

using TelraTia.Configurations;
using TelraTia.Utilities.Timing;
using UnityEngine;

namespace TelraTia.Utilities
{
    /// <summary>
    /// Provides a validated time based on Internet Time instead of the device's internal time.
    /// </summary>
    public class ValidatedTime : SingletonComponent<ValidatedTime>
    {
        #region Types
        private static class SaveManagerKeys
        {
            /// <summary>
            /// Static fields are set up in textual order, so PREFIX comes before the two keys built from it.
            /// </summary>
            private static readonly string PREFIX = string.Format("{0}.", typeof(ValidatedTime).FullName);

            public static readonly string SECONDS_SINCE_SERVER_RESPONSE = PREFIX + "SecondsSinceServerResponse";
            public static readonly string UTC_SERVER_TIME = PREFIX + "UtcServerTime";
        }
        #endregion

        #region Static Member Variables
        static readonly string DEBUG_TAG = typeof(ValidatedTime).Name;
        static readonly NtpClient NtpClient = new NtpClient();
        static ValidatedTimeConfiguration m_Configuration;
        static bool m_HasReceivedServerResponse;
        static System.DateTime m_ReferenceTime;
        static float m_ReferenceTimestamp;
        /// <summary>
        /// Starting at -1 means second 0 can still trigger a refresh on the first frame.
        /// </summary>
        static int m_LastRefreshSecond = -1;

        private static event System.Action<bool> m_TrustChanged;
        #endregion

        #region Static Properties
        public static event System.Action<bool> TrustChanged
        {
            add { m_TrustChanged += value; }
            remove { m_TrustChanged -= value; }
        }

        /// <summary>
        /// Tests if the current time is a validated time from an authenticated source.
        /// </summary>
        public static bool IsTrusted
        {
            // Trust needs the running clock to be close to the last saved server time and the time
            // since the last server response to stay within the same margin.
            get { return IsClientTimeTrusted(UtcTime, UtcServerTime, SecondsSinceServerResponse, m_Configuration); }
        }

        /// <summary>
        /// Gets a time converted from UTC to the user's current timezone.
        /// </summary>
        /// <seealso cref="UtcTime"/>
        public static System.DateTime LocalTime
        {
            get { return UtcTime.ToLocalTime(); }
        }

        /// <summary>
        /// Gets or sets the validated UTC time.
        /// 
        /// Update this value when a new Internet Time is received.
        /// </summary>
        /// <seealso cref="LocalTime"/>
        public static System.DateTime UtcTime
        {
            get
            {
                // Get the amount of time elapsed since the reference time was set
                float elapsedSeconds = Time.realtimeSinceStartup - m_ReferenceTimestamp;

                // Calculate and return the current UTC time
                return m_ReferenceTime.AddSeconds(elapsedSeconds);
            }

            set
            {
                // Set the reference time and timestamp that the UtcTime struct uses for calculations
                m_ReferenceTime = value;
                m_ReferenceTimestamp = Time.realtimeSinceStartup;
            }
        }

        static int SecondsSinceServerResponse
        {
            // If the value is missing or cannot be parsed, it defaults to 0.
            get { return Load<int>(SaveManagerKeys.SECONDS_SINCE_SERVER_RESPONSE, int.Parse); }
            set { Save(SaveManagerKeys.SECONDS_SINCE_SERVER_RESPONSE, value); }
        }

        static System.DateTime UtcServerTime
        {
            // If the value is missing or cannot be parsed, it defaults to DateTime.MinValue, so
            // the first valid server time always counts as newer.
            get { return Load<System.DateTime>(SaveManagerKeys.UTC_SERVER_TIME, System.DateTime.Parse); }
            set { Save(SaveManagerKeys.UTC_SERVER_TIME, value); }
        }
        #endregion

        #region Static Methods
        static bool ApproximatelyEquals(System.DateTime a, System.DateTime b, System.TimeSpan margin)
        {
            bool didMatch = true;

            // Equal times fall through with didMatch still true.
            if (a > b)
            {
                didMatch = ((a - b) <= margin);
            }
            else if (a < b)
            {
                didMatch = ((b - a) <= margin);
            }

            return didMatch;
        }

        static void EncryptKey(string key)
        {
            if (!SaveManager.IsInstanceNull)
            {
                SaveManager.Instance.AddEncryptedKey(key);
            }
        }

        [RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.AfterSceneLoad)]
        static void InitializeOnLoad()
        {
            PrewarmInstance();
        }

        static bool IsClientTimeTrusted(System.DateTime clientTime, System.DateTime serverTime, float drift, ValidatedTimeConfiguration configuration)
        {
            bool isTrusted = false;

            if (configuration != null)
            {
                var margin = configuration.ErrorMargin;
                isTrusted = ApproximatelyEquals(clientTime, serverTime, margin);
                // The drift is in seconds and is compared against the whole margin in seconds; for
                // example, a 6 h margin allows 21600.
                isTrusted &= (drift < margin.TotalSeconds);
            }

            return isTrusted;
        }

        static bool IsInternetReachable()
        {
            bool isReachable = true;

            isReachable = LandanoInternetReachability.Instance.IsInternetReachable;

            return isReachable;
        }

        static T Load<T>(string key, System.Func<string, T> parser, T defaultValue = default(T))
        {
            T result = defaultValue;

            if (!SaveManager.IsInstanceNull)
            {
                // result.ToString() serves as the stored default text, so the parser sees the
                // default value when no key exists.
                var rawValue = SaveManager.Instance.Load(key, result.ToString());

                try
                {
                    result = parser(rawValue);
                }
                catch (Exception)
                {
                    result = defaultValue;
                }
            }

            return result;
        }

        static void OnInternetStatusChanged(bool isReachable)
        {
            if (isReachable)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Callback for when NtpClient receives an Internet time. This is used to get
        /// Internet time to validate the client time with, ensuring hackers can't obtain an unfair
        /// time advantage by changing their device time.
        /// </summary>
        /// <param name="time">The time received from the Internet time server.</param>
        static void OnInternetTimeReceived(System.DateTime time)
        {
            Debudge.LogFormat(DEBUG_TAG, "NTP Time Received: {0}", time);

            // Guard against bad server responses
            if (time > UtcServerTime)
            {
                // Trust is read before the state changes so that TrustChanged fires only on a real
                // change.
                var wasTrusted = IsTrusted;  // check if time was already trusted before this response
                m_HasReceivedServerResponse = true;  // indicate at least 1 valid response was received
                SecondsSinceServerResponse = 0;  // a godd response was just received
                UtcServerTime = time;  // record server time
                UtcTime = time;  // update the reference time
                if (m_TrustChanged != null)
                {
                    var isTrusted = IsTrusted;
                    if (isTrusted != wasTrusted)  // the trusted state changed
                    {
                        m_TrustChanged(isTrusted);
                    }
                }
            }
        }

        static void Refresh()
        {
            if (!m_HasReceivedServerResponse)
            {
                // Until a server reply arrives, the device clock is used as the starting
                // reference.
                UtcTime = System.DateTime.UtcNow;
            }

            if (IsInternetReachable())
            {
                // This uses a 1-second timeout and no timeout callback, so a failure leaves the
                // time untrusted until a later refresh.
                NtpClient.RequestInternetTime(OnInternetTimeReceived, null, 1f);
            }
        }

        static void Save(string key, object value)
        {
            if (!SaveManager.IsInstanceNull)
            {
                SaveManager.Instance.Save(key, value.ToString()); // at once: IsTrusted reads it back in the same call
            }
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            return string.Format("IsTrusted=\"{0}\", LocalTime=\"{1}\", UtcTime=\"{2}\"", IsTrusted, LocalTime, UtcTime);
        }
        #endregion

        #region MonoBehaviour
        void OnApplicationPause(bool isPaused)
        {
            if (!isPaused)
            {
                Refresh();
            }
        }

        void OnDisable()
        {
            // Remove callback for OnInternetStatusChanged
            if (!LandanoInternetReachability.IsInstanceNull)
            {
                LandanoInternetReachability.Instance.UnRegisterCallback(OnInternetStatusChanged);
            }
        }

        void OnEnable()
        {
            // Register callback for OnInternetStatusChanged
            LandanoInternetReachability.Instance.RegisterCallback(OnInternetStatusChanged);
        }

        /// <summary>
        /// Regularly updates the tracking of seconds since last successful server response (used
        /// for time validation checks) and checks if time should be refreshed.
        /// </summary>
        void Update()
        {
            if (m_Configuration != null)
            {
                int refreshInterval = m_Configuration.RefreshInterval;
                int currentSecond = (int)Time.realtimeSinceStartup;
                // Integer seconds are checked by modulo; m_LastRefreshSecond stops several frames
                // in the same second from counting twice. With an interval of 0, this runs every
                // frame but adds 0.
                if (refreshInterval == 0 || (currentSecond % refreshInterval == 0 && currentSecond != m_LastRefreshSecond))
                {
                    m_LastRefreshSecond = currentSecond;
                    // This approximates time without a response by adding one full interval per
                    // tick.
                    SecondsSinceServerResponse += refreshInterval;
                    if (!IsTrusted)
                    {
                        Refresh();
                    }
                }
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            m_Configuration = Configurations.DynamicConfiguration.Create<ValidatedTimeConfiguration>();

            // Both keys are registered for encryption before the first Refresh can save them.
            EncryptKey(SaveManagerKeys.SECONDS_SINCE_SERVER_RESPONSE);
            EncryptKey(SaveManagerKeys.UTC_SERVER_TIME);

            Refresh();
        }
        #endregion
    }
}
