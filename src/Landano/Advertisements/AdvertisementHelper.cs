/*
 * Coordinates interstitial and reward advertisements across registered ad services, and shares one
 * static state between showing, preloading and cache-status checks. Public calls such as
 * ShowInterstitial and PreLoadInterstitial add a request to AdRequestQueue, and ProcessQueue
 * starts a request only while no service is being processed. DisplayAd or PreLoadAd builds a queue
 * of configured services ordered by priority, and ShowAd or CacheRewardAd takes services from it
 * one at a time until one succeeds or the queue runs out. ShowInterstitialFinished and
 * FinishedCaching clear the busy state and call ProcessQueue again, so requests run one after
 * another. Per-location attempt counts, cache status and country data are saved through
 * SaveManager, and services are initialized only after the dynamic configuration reports a server
 * response.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using Landano.Advertisements.Services;
using System.Collections.Generic;
using Landano.Advertisements.Configurations;
using Landano.Advertisements.Utilities;
using TelraTia.Telemetry;
using TelraTia.AgeGates;
using TelraTia.Configurations;
using TelraTia.DataServerClientModule;

namespace Landano.Advertisements
{
    public static class AdvertisementHelper
    {
        /// <summary>
        /// Public key exposed for callers; nothing in this class reads it.
        /// </summary>
        public const string PROMO_TOGGLE_KEY = "AdvertisementPromoKey";

        private const string MODULE_KEY = "AdvertisementHelper";
        private const string AD_IMPRESSION = "ADIMPRESSION";
        private const string AD_PROMPT = "ADPROMPT";

        private const string CACHE_STATUS_TIMESTAMP_KEY = "LAST_CACHE_STATUS_TIMESTAMP";
        private const string CACHE_STATUS_KEY = "LAST_CACHE_STATUS";

        private const string MIXED_AUDIENCE_AGE_FLOW = "GO_TO_MIXED_AUDIENCE_AGE_GATE";

        private const string AGE_GATE_FLOW = "GO_TO_AGE_GATE";

        private const string STORE_COUNTRY_CODE = "STORE_COUNTRY_CODE";

        private const string UNKNOWN_CODE = "UNKNOWN";

        private const string WARNING_FREQUENCY = "AdvertisementWarningFrequency";

        private const string LAST_COUNTRY_INITIALIZED = "_LastCountryInitialized";

        /// <summary>
        /// Caps the queue of service names that preloaded successfully; because the check runs
        /// before enqueueing, the queue can hold up to eleven names.
        /// </summary>
        private const int PRELOAD_SERVICE_NAME_MAX = 10;

		/// <summary>
		/// Keys into Configuration.FilterActions that select the country lists used by
		/// IsAdvertisementMixedAudienceGateEnabledByCountry.
		/// </summary>
		private static class FilterActionKeys
		{
			public const string DISABLED_COUNTRIES_ACTION = "DisabledMixedAudienceAgeGate";
			public const string ENABLED_COUNTRIES_ACTION = "EnabledMixedAudienceAgeGate";
		}

		private static class FilterActionValues
		{
			public const string COUNTRIES = "Countries";
		}

        private static bool m_IsAttemptingToShowAd = false;
        private static bool m_IsProcessCaching = false;
        /// <summary>
        /// Cleared after the first successful cache report; from then on UpdateCacheStatus ignores
        /// failures and AddServiceToCacheStatusCheck no longer starts checks.
        /// </summary>
        private static bool m_CanCheckCacheStatus = true;
        private static bool m_InitializeStared = false;
        private static bool m_InitializeCompleted = false;
        private static bool m_IsPreloadSuccess = false;

        /// <summary>
        /// Location of the ad currently being shown; IncreaseAttempt and BuildTelemetry key off it,
        /// so it must be set before either runs.
        /// </summary>
        private static string m_LocationBeingShown = string.Empty;
        private static string m_LocationBeingCached = string.Empty;
        private static string m_LocationPrefix = string.Empty;
        /// <summary>
        /// Name of the FlowManager view that was current when DisplayAd ran; ShowAd gives up if the
        /// view has changed since.
        /// </summary>
        private static string m_ViewLocation = string.Empty;
        private static string m_LastCachedAdService = string.Empty;

        private static string m_LastCountryInitialized = null;
        private static string m_SecondaryAdService = string.Empty;
        private static AdConfig.AdType m_CurrentAdType = AdConfig.AdType.Interstitial;

        /// <summary>
        /// Attempt count for each location, kept in memory and mirrored in SaveManager under the
        /// location name itself.
        /// </summary>
        private static Dictionary<string, int> m_LocationAttemptCount = new
        Dictionary<string, int>();
        /// <summary>
        /// Fallback chain for the current show or preload: pairs of service name and priority,
        /// dequeued one at a time by ShowAd or CacheRewardAd.
        /// </summary>
        private static Queue<KeyValuePair<string, int>> m_ListOfAdServices
        = new Queue<KeyValuePair<string, int>>();

        /// <summary>
        /// Names of services whose preload succeeded, oldest first; BuildTelemetry takes one for
        /// each ad-prompt event.
        /// </summary>
        private static Queue<string> m_PreloadServiceName = new Queue<string>();

        /// <summary>
        /// Callbacks waiting to run a cache-status check, one per service name; CacheStatusCheck
        /// removes each entry as it runs it.
        /// </summary>
        private static Dictionary<string, Action> m_OnStartCacheStatusCheck
        = new Dictionary<string, Action>();
        /// <summary>
        /// Registered services keyed by the name passed to RegisterAdvertisement; the show, cache
        /// and status lookups upper-case the configured name first, so they only find services
        /// registered under upper-case names.
        /// </summary>
        private static Dictionary<string, AdService> m_Advertisements = 
            new Dictionary<string, AdService>();

        private static AdvertisementHelperConfiguration m_Configuration = null;
        /// <summary>
        /// Every private event starts with an empty delegate so Invoke can be called without a null
        /// check.
        /// </summary>
        private static event Action m_OnAdStarted = delegate { };
        private static event Action m_OnAdSuccess = delegate { };
        private static event Action m_OnAdFailure = delegate { };
        private static event Action m_OnAdResult = delegate { };
        private static event Action m_AdvertisementsReady = delegate { };
        private static event Action<bool, string> m_OnPreloadResult = delegate { };
        private static event Action<AdRewardInfo.eRewardResult, AdRewardInfo> m_OnAdRewardResult = delegate { };
        private static double m_LastShownTime = 0d;
        private static float m_RequestedReward = 0f;

        /// <summary>
        /// Non-null means a service is busy showing, preloading or checking cache status;
        /// ProcessQueue, DisplayAd, PreLoadAd, CacheStatusCheck and CanShowAdvertisement all hold
        /// back while it is set.
        /// </summary>
        private static AdService m_CurrentProcessingAdService = null;

        /// <summary>
        /// Set only by OnResponseReceivedFromServer; InitializeServices does nothing until it is
        /// true.
        /// </summary>
        private static bool m_OnServerResponseReceived = false;

        public static AdvertisementHelperConfiguration Configuration
        {
            get
            {
                // Every access creates and loads the configuration on first use, so reading it is
                // enough to start configuration loading.
                InitConfigurations();
                return m_Configuration;
            }
        }

        /// <summary>
        /// Event fires once ad displayed case successfully
        /// </summary>
        public static event Action OnAdStarted
        {
            // Removing before adding means a handler subscribed several times is still called once
            // per event.
            add { m_OnAdStarted -= value; m_OnAdStarted += value; }
            remove { m_OnAdStarted -= value; }
        }

        /// <summary>
        /// Event fires once ad completed its cycle successfully
        /// </summary>
        public static event Action OnAdSuccess
        {
            add { m_OnAdSuccess -= value; m_OnAdSuccess += value; }
            remove { m_OnAdSuccess -= value; }
        }

        /// <summary>
        /// Event fires once ad completed its cycle unsuccessfully
        /// </summary>
        public static event Action OnAdFailure
        {
            add { m_OnAdFailure -= value; m_OnAdFailure += value; }
            remove { m_OnAdFailure -= value; }
        }

        /// <summary>
        /// Event fires once advertisements initialized
        /// </summary>
        public static event Action AdvertisementsReady
        {
            add { m_AdvertisementsReady -= value; m_AdvertisementsReady += value; }
            remove { m_AdvertisementsReady -= value; }
        }

        /// <summary>
        /// Event for all results of ad cycle
        /// </summary>
        public static event Action OnAdResult
        {
            add { m_OnAdResult -= value; m_OnAdResult += value; }
            remove { m_OnAdResult -= value; }
        }
        public static event Action<AdRewardInfo.eRewardResult, AdRewardInfo> OnAdRewardResult
        {
            add { m_OnAdRewardResult -= value; m_OnAdRewardResult += value; }
            remove { m_OnAdRewardResult -= value; }
        }
        public static event Action<bool, string> OnPreloadResult
        {
            add { m_OnPreloadResult -= value; m_OnPreloadResult += value; }
            remove { m_OnPreloadResult -= value; }
        }

        /// <summary>
        /// Can be overridden to assign custom logic for determining paid user state
        /// </summary>
        public static Func<bool> IsPaidUser = () => { return false; };

        /// <summary>
        /// Can be overridden to assign custom logic for determining whether ad free loop completed
        /// </summary>
        public static Func<bool> IsFreeLoopCompleted = () => { return true; };

        /// <summary>
        /// Can be overridden to determine whether advertisements can be shown
        /// </summary>
        public static Func<bool> CanShowAdvertisements = () => { return true; };

        /// <summary>
        /// Helper property for checking ad service initialized status
        /// </summary>
        public static bool Initialized { get { return m_InitializeCompleted; } }

		public static bool IsAdvertisementEnabled { get { return Configuration.Enabled; } }

        public static bool IsAttemptingToShowAd { get { return m_IsAttemptingToShowAd; } }

        public static string LocationBeingShown { get { return m_LocationBeingShown; } }

        public static string LocationPrefix { get { return m_LocationPrefix; } }

        public static AdService CurrentProcessingAdService { get { return m_CurrentProcessingAdService; } }

        public static bool IsRewardPreloaded { get { return m_IsPreloadSuccess; } }

        public static string SecondaryAdService { get { return m_SecondaryAdService; } set { m_SecondaryAdService = value; } }
        public static AdConfig.AdType CurrentAdType { get { return m_CurrentAdType; } set { m_CurrentAdType = value; } }

        public static bool HasSuccessfullyCachedAnAd
        {
            get
            {
                // Stays true until a later failed check removes the key in UpdateCacheStatus.
                return SaveManager.Instance.Load(CACHE_STATUS_KEY, false);
            }
        }

        public static double LastCacheStatusCheck
        {
            get
            {
                double timestamp = 0;
                // Returns 0 when no timestamp has been saved or the saved text does not parse as a
                // double.
                double.TryParse(SaveManager.Instance.Load(CACHE_STATUS_TIMESTAMP_KEY,
                    string.Empty), out timestamp);
                return timestamp;
            }
        }

        public static double LastShownTime { get { return m_LastShownTime; } }

        public static void Initialize()
        {
            // Guarded so that the repeated calls from OnInternetStatusChanged register the
            // callback and load state only once.
            if (m_InitializeStared) { return; }
            m_InitializeStared = true;
            LandanoInternetReachability.Instance.RegisterCallback(OnInternetStatusChanged);

            // Falls back to the server client's current country code when no country has been
            // saved yet.
            m_LastCountryInitialized = SaveManager.Instance.Load(LAST_COUNTRY_INITIALIZED,
                SingletonComponent<DataServerClient>.Instance.ClientCountryCode);

            // Any IsPaidUser delegate assigned before Initialize is replaced here.
            IsPaidUser = AdStoreInfo.IsPaidUser;
            InitConfigurations();
        }
        public static void PreLoadInterstitial(string location)
        {
            // Preloads carry no reward and no location prefix.
            Advertisement ad = new Advertisement(location, 0, string.Empty);
            AdRequest adReq = CreateRequest(ad, AdRequest.eType.PRELOAD_AD);
            AdRequestQueue.Add(adReq);
            ProcessQueue();
        }
        public static void ShowTelemetryInterstitial(string eventName, string locationPrefix = "")
        {
            // Only event names listed in the configuration trigger an ad, and the impression event
            // name never does.
            if (IsAdvertisementEnabled &&
                eventName != AD_IMPRESSION &&
                Configuration.ListOfEnabledTelemetryLocations.Contains(eventName))
            {
                ShowInterstitial(eventName, 0, locationPrefix);
            }
        }
        /// <summary>
        /// Returns an empty list when the action is missing or has no Countries entry; otherwise
        /// the stored values are cast to Hashtable and ArrayList.
        /// </summary>
        public static ArrayList CountriesFilteredByAction(string action)
        {
            ArrayList countries = new ArrayList();

            if (Configuration.FilterActions.ContainsKey(action))
            {
                Hashtable actionTable = (Hashtable)Configuration.FilterActions[action];
                if (actionTable.ContainsKey(FilterActionValues.COUNTRIES))
                {
                    countries = (ArrayList)actionTable[FilterActionValues.COUNTRIES];
                }
            }

            return countries;
        }

        public static void RegisterAdvertisement(AdWrapper advertisement, string serviceName)
        {
            AdService adService = new AdService(serviceName, advertisement, 0);
            // Registering the same name again replaces the earlier service.
            m_Advertisements[serviceName] = adService;
        }

        public static bool IsAdvertisementMixedAudienceGateEnabledByCountry()
        {
            ArrayList disabledCountries = CountriesFilteredByAction(FilterActionKeys.DISABLED_COUNTRIES_ACTION);
            ArrayList enabledCountries = CountriesFilteredByAction(FilterActionKeys.ENABLED_COUNTRIES_ACTION);

            string clientCountryCode = SingletonComponent<DataServerClient>.Instance.ClientCountryCode;

            // An enabled list takes precedence: with enabled {A, B} and disabled {B}, a client in
            // B gets true. With only disabled {B}, B gets false and C true; with neither list,
            // every country gets true.
            if (enabledCountries.Count > 0)
            {
                return enabledCountries.Contains(clientCountryCode);
            }
            else if (disabledCountries.Count > 0)
            {
                return !disabledCountries.Contains(clientCountryCode);
            }

            return true;
        }

        public static void ShowInterstitial(string location, float reward = 0, string locationPrefix = "")
        {
            Advertisement ad = new Advertisement(location, reward, locationPrefix);
            AdRequest adReq = CreateRequest(ad, AdRequest.eType.SHOW_AD);
            AdRequestQueue.Add(adReq);
            ProcessQueue();
        }
        /// <summary>
        /// Calls to this method are compiled only when the ADVERTISEMENT_CONSOLE symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("ADVERTISEMENT_CONSOLE")]
        public static void ResetAll()
        {
            m_IsAttemptingToShowAd = false;
            m_IsProcessCaching = false;
            m_CanCheckCacheStatus = true;
            m_InitializeStared = false;
            m_InitializeCompleted = false;
            m_IsPreloadSuccess = false;
            m_LocationBeingShown = string.Empty;
            m_LocationBeingCached = string.Empty;
            m_LocationPrefix = string.Empty;
            m_ViewLocation = string.Empty;
            m_LastCachedAdService = string.Empty;
            m_SecondaryAdService = string.Empty;
            // These two calls also run ProcessQueue, so a pending request may start before the
            // ready event and configuration are cleared below.
            ShowInterstitialFinished();
            FinishedCaching();
            m_AdvertisementsReady = null;
            m_Configuration = null;
        }

        public static bool ShouldShowAdvertisementWarning()
        {
            // Reuses the shared location field so IncreaseAttempt counts warnings under their own
            // saved key; the field is left set to that key afterwards.
            m_LocationBeingShown = WARNING_FREQUENCY;
            // The count goes up even when warnings are disabled and the method returns false.
            int numberOfAttempts = IncreaseAttempt();

            if (!Configuration.AdvertisementWarningEnabled)
            {
                return false;
            }
            if (Configuration.AdvertisementWarningShowOnce)
            {
                return numberOfAttempts == 1;
            }

            // With a frequency of 3 the warning shows on attempts 3, 6, 9 and so on; a frequency
            // of 0 or less never shows it.
            if (Configuration.AdvertisementWarningFrequency > 0 && 
                (numberOfAttempts % Configuration.AdvertisementWarningFrequency == 0))
            {
                return true;
            }

            return false;
        }

        public static AdvertisementAdConfig.eWarningViewAction GetWarningViewAction()
        {
            return Configuration.WarningViewAction;
        }

        /// <summary>
        /// This checks the flow of showing an advertisement.
        /// </summary>
        public static bool ShouldShowMessageBox()
        {
            return Configuration.WarningViewAction == AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX;
        }

        public static bool ShouldShowAgeGateAfterMessageBox()
        {
            return Configuration.WarningViewAction == AdvertisementAdConfig.eWarningViewAction.MESSAGE_BOX_AGE_GATE;
        }

        public static bool ShouldShowMessageBoxAfterAgeGate()
        {
            return Configuration.WarningViewAction == AdvertisementAdConfig.eWarningViewAction.AGE_GATE_MESSAGE_BOX;
        }

        public static bool ShouldExitOnAgeGateFailure()
        {
            return Configuration.ExitOnAdvertisementAgeGateFail;
        }

        public static bool ShouldRemoveAdvertisementOnAgeGateFail()
        {
            return Configuration.RemoveAdvertisementOnAgeGateFail;
        }

        public static AgeGate.eChallengeType GetChallengeType()
        {
            return Configuration.ChallengeType;
        }
        public static string GetFlowAction()
        {
            // The custom mixed-audience challenge selects its own flow; every other challenge type
            // uses the standard age-gate flow.
            if (Configuration.ChallengeType == AgeGate.eChallengeType.CUSTOM_MIXED_AUDIENCE_GATE) { return MIXED_AUDIENCE_AGE_FLOW; }
            return AGE_GATE_FLOW;
        }
        public static bool ShouldShowStoreBanner()
        {
            return Configuration.RemoveStoreAdvertisementText;
        }
        public static int AdulthoodAge()
        {
            return Configuration.AdulthoodAge;
        }
        public static string RemoveAdsBannerOverrideKey()
        {
            return Configuration.RemoveAdsBannerOverrideKey;
        }
        public static bool FullScreenCloseButtonEnabled()
        {
            return TelraTia.AgeGates.Initialization.AgeGateInitializer.Configuration.FullScreenCloseButtonEnabled;
        }

        public static int IntroAdvertisementTimeOutTime()
        {
            return Configuration.IntroAdvertisementTimeOutTime;
        }
        /// <summary>
        /// This checks the users age by comparing their birthdate and the current year.
        /// </summary>
        public static void UpdateUnderageStatus()
        {
            // Saves the result of IsUnderage, so the saved flag reflects the birth year and
            // adulthood age at the time of the call.
            SaveManager.Instance.Save("UNDERAGE", IsUnderage());
        }
        public static bool IsUnderage()
        {
            int currentYear = DateTime.Now.Year;
            // With no saved birth year the age works out to 0, so the user counts as underage
            // whenever AdulthoodAge is positive. A saved age difference of 17 with an adulthood
            // age of 18 also gives true.
            int birthYear = SaveManager.Instance.Load("BIRTHYEAR", currentYear);
            return (currentYear - birthYear) < AdulthoodAge();
        }
        public static bool CanToggleAdvertisement()
        {
            // Toggling is refused only when an enabled, configured ads SDK is present and the user
            // is not an underage user under the AGE challenge type; otherwise it is allowed.
            if (IsUsingAdsSDKs(true))
            {
                if (Configuration.ChallengeType != AgeGate.eChallengeType.AGE || !IsUnderage())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Indicates whether advertisement succeeded
        /// </summary>
        /// <param name="result">indicates whether `Advertisement breezes free` state success or failure</param>
        public static void AdRewardResult(AdRewardInfo.eRewardResult result)
        {
            // Reports only while a service is being processed, using that service's reward info.
            if (m_OnAdRewardResult != null && m_CurrentProcessingAdService != null)
            {
                m_OnAdRewardResult.Invoke(result, m_CurrentProcessingAdService.Advertisement.AdRewardInfo);
            }
        }

        public static void AddServiceToCacheStatusCheck(string service, Action callback)
        {        
            // Only the first callback for a service is kept; later calls with the same service
            // name do not replace it.
            if (!m_OnStartCacheStatusCheck.ContainsKey(service))
            {
                m_OnStartCacheStatusCheck.Add(service, callback);
            }

            // Starts a check right away only when nothing is caching and no earlier check has
            // succeeded; otherwise the callback waits for a later CacheStatusCheck.
            if (!m_IsProcessCaching && m_CanCheckCacheStatus)
            {
                CacheStatusCheck();
            }
        }

        public static void UpdateCacheStatus( bool success)
        {
            if (success)
            {
                // A success saves the time and flag, stops all further checks, and releases the
                // current service through FinishedCaching, which runs the next queued request.
                SaveManager.Instance.Save(CACHE_STATUS_TIMESTAMP_KEY, AdUtils.GetUnixTimestamp().ToString());
                SaveManager.Instance.Save(CACHE_STATUS_KEY, success);
                m_CanCheckCacheStatus = false;
                FinishedCaching();
                m_IsPreloadSuccess = true;
            }
            else if (m_CanCheckCacheStatus)
            {
                // A failure clears the saved flag and moves on to the next waiting service; once a
                // check has succeeded, failures are ignored.
                SaveManager.Instance.Remove(CACHE_STATUS_KEY);
                FinishedCaching();
                CacheStatusCheck();
            }
        }

        #region INTERNALS
        /// <summary>
        /// Checks whether the current project has adsSDK installed, this is mainly for extending the class
        /// </summary>
        public static bool IsUsingAdsSDKs(bool adServicesEnabledCheck = false)
        {
            foreach (KeyValuePair<string, AdService> entry in m_Advertisements)
            {
                // Without the flag every registered service counts; with it, only services that
                // are enabled in their own configuration and listed in AdServices.
                if (!adServicesEnabledCheck || (entry.Value.Advertisement.Configuration.Enabled &&
                   Configuration.AdServices.Contains(entry.Value.ServiceName)))
                {
                    if (entry.Value.Advertisement.IsAdsSDK()) { return true; }
                }
            }
            return false;
        }
        public static bool CanShowAdvertisement(string location)
        {
            if (!IsAdvertisementEnabled || Configuration.ListOfDisabledLocations.Contains(location))
            {
                return false;
            }

            bool result = false;
            if (Configuration.AdServices.Count > 0)
            {
                int counter = 0;
                if (m_LocationAttemptCount.ContainsKey(location))
                {
                    counter = m_LocationAttemptCount[location];
                }
                // Returns false while any service is busy, even after the location checks passed.
                if (m_CurrentProcessingAdService != null) { return false; }

                // The first configured service whose wrapper returns SUCCESS for this location,
                // prefix and attempt count makes the result true.
                foreach (KeyValuePair<string, AdService> entry in m_Advertisements)
                {
                    if (Configuration.AdServices.Contains(entry.Key))
                    {
                        result = entry.Value.Advertisement.CanShowInterstitial(location, m_LocationPrefix, counter)
                        .Equals(AdWrapper.eShowInterstitialResult.SUCCESS);
                        if (result) { break; }
                    }
                }
            }
            return result;
        }

        public static void OnAdPromptShown(string location)
        {
            if (!string.IsNullOrEmpty(location))
            {
                // The location is upper-cased to match the form BuildTelemetry uses for
                // identifiers.
                LogTelemetry(BuildTelemetry(AD_PROMPT, location.ToUpper()));
            }
        }

        public static T GetAdWrapper<T>() where T : AdWrapper
        {
            T result = null;
            // Returns the first wrapper of type T in dictionary enumeration order, or null if none
            // matches.
            for (int i = 0; i < m_Advertisements.Count; i++)
            {
                AdService adService = m_Advertisements.ElementAt(i).Value;
                if (adService != null && adService.Advertisement != null)
                {
                    result = adService.Advertisement as T;
                }
                if (result != null) { break; }
            }

            return result;
        }

        public static void InitializeServices()
        {
            List<string> adServices = Configuration.AdServices;
            // Does nothing until the server response has arrived; it runs both from that response
            // and whenever the internet becomes reachable again.
            if (adServices != null && m_OnServerResponseReceived)
            {
                for (int i = 0; i < adServices.Count; i++)
                {
                    if (m_Advertisements.ContainsKey(adServices[i]))
                    {
                        AdService adService = m_Advertisements[adServices[i]];
                        // Services that are already initialized are skipped, so repeated calls are
                        // harmless for them.
                        if (adService != null && !adService.Advertisement.Initialized)
                        {
                            adService.Advertisement.Initialize();
                        }
                    }
                }
            }
        }

        public static void UpdateReadyStatus()
        {
            foreach (AdService service in m_Advertisements.Values)
            {
                // Names listed in AdServices with no registered service are not checked, so they
                // do not hold back the ready event.
                if (Configuration.AdServices.Contains(service.ServiceName) &&
                    !service.Advertisement.Initialized)
                {
                    // Not all services are initialized
                    return;
                }
            }

            // Fires on every call that finds all configured services initialized, not just the
            // first.
            m_AdvertisementsReady.SafeInvoke();
        }

        private static void CacheStatusCheck()
        {
            // Reads the field directly, so the configuration must already have been created
            // through Configuration or Initialize before this runs.
            if (m_Configuration.Enabled &&
                m_OnStartCacheStatusCheck.Count >0 &&
                m_CurrentProcessingAdService == null)
            {
                m_IsProcessCaching = true;
                // Copies the keys first because entries are removed from the dictionary inside the
                // loop.
                List<string> keys = new List<string>(m_OnStartCacheStatusCheck.Keys);

                for (int i = 0;i < keys.Count; i++)
                {
                    string key = keys[i];
                    if (!m_Configuration.AdServices.Contains(key))
                    {
                        m_OnStartCacheStatusCheck.Remove(key);
                    }
                }

                if (m_OnStartCacheStatusCheck.Count > 0)
                {
                    // Handles one waiting service per call; the rest wait until UpdateCacheStatus
                    // reports the result and calls back in here.
                    KeyValuePair<string, Action> pair = m_OnStartCacheStatusCheck.FirstOrDefault();
                    m_OnStartCacheStatusCheck.Remove(pair.Key);
                    // Marks the service as busy before running its callback, so other requests
                    // wait until UpdateCacheStatus releases it.
                    m_CurrentProcessingAdService = m_Advertisements[pair.Key.ToUpper()];
                    pair.Value.Invoke();
                    AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_STATUS_CHECK);
                }
                else
                {
                    FinishedCaching();
                }
            }
        }

        private static void CacheRewardAd()
        {
            // Each call tries one service; a failed preload comes back through
            // AdResultPreloadCallback, which calls this again for the next one until the queue is
            // empty.
            if (m_ListOfAdServices.Count > 0)
            {
                KeyValuePair<string, int> pair = m_ListOfAdServices.Dequeue();
                string serviceName = pair.Key.ToUpper();
                if (!string.IsNullOrEmpty(serviceName))
                {
                    if (m_Advertisements.ContainsKey(serviceName)) 
                    {
                        m_CurrentProcessingAdService = m_Advertisements[serviceName];
                    }
                }

                // Remembered so that a successful preload can record which service cached the ad.
                m_LastCachedAdService = m_CurrentProcessingAdService == null ? string.Empty : m_CurrentProcessingAdService.ServiceName;

                m_IsProcessCaching = true;
                int counter = 0;
                // The attempt count comes from the location being shown, not the location being
                // cached.
                if (m_LocationAttemptCount.ContainsKey(m_LocationBeingShown)) 
                {
                    counter = m_LocationAttemptCount[m_LocationBeingShown];
                }
                //can be overriden by tracking. Registering to callback to track properly
                AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_REQUESTED);
                // With no current service the attempt is reported as a failed preload, which goes
                // on to the next queued service.
                if (m_CurrentProcessingAdService == null) { AdResultPreloadCallback(false); return; }

                m_CurrentProcessingAdService.Advertisement.PreLoadRewardVideo(m_LocationBeingCached, m_LocationPrefix, counter, AdResultPreloadCallback);
            }
            else { FinishedCaching(); }
        }

        private static void ShowAd()
        {
            KeyValuePair<string, int> pair;
            // The ad is shown only if the same view that was current in DisplayAd is still on
            // screen.
            bool viewIsVisible = SingletonComponent<FlowManager>.Instance.CurrentView != null && m_ViewLocation == SingletonComponent<FlowManager>.Instance.CurrentView.name;
            if (m_ListOfAdServices.Count > 0 && viewIsVisible)
            {
                // Each call uses up one service; with priorities {X:2, Y:1}, Y is tried first,
                // then X after a failure, and an empty queue ends the attempt with OnAdFailure.
                pair = m_ListOfAdServices.Dequeue();
            }
            else
            {
                m_OnAdFailure.Invoke();
                ShowInterstitialFinished();
                return;
            }

            // Checked on each call, so a fallback attempt also stops if showing ads becomes
            // forbidden.
            if (!CanShowAdvertisements.Invoke())
            {
                m_OnAdFailure.Invoke();
                ShowInterstitialFinished();
                return;

            }

            int counter = 0;
            if (m_LocationAttemptCount.ContainsKey(m_LocationBeingShown))
            {
                counter = m_LocationAttemptCount[m_LocationBeingShown];
            }
            string serviceName = pair.Key.ToUpper();
            if (!string.IsNullOrEmpty(serviceName))
            {
                if (m_Advertisements.ContainsKey(serviceName))
                {
                    m_CurrentProcessingAdService = m_Advertisements[serviceName];
                }
            }
            // A missing service is treated as a failed show, so AdResultCallback calls ShowAd
            // again for the next queued service.
            if (m_CurrentProcessingAdService == null) { AdResultCallback(false); return; }

            m_OnAdStarted.Invoke();

            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_REQUESTED);

            m_CurrentProcessingAdService.Advertisement.ShowInterstitial(m_LocationBeingShown, m_LocationPrefix, m_RequestedReward, counter, AdResultCallback);
        }

        #region Queue
        private static void DisplayAd(Advertisement ad)
        {
            if (!IsAdvertisementEnabled)
            {
                //Trigger so callers may handle the failure scenario here
                m_OnAdFailure.Invoke();
                ShowInterstitialFinished();
                return;
            }

            // Another service is busy, so the request is dropped with a failure event but the
            // running ad's state is left alone.
            if (m_CurrentProcessingAdService != null)
            {
                m_OnAdFailure.Invoke();
                return;
            }

            if (Configuration.ListOfDisabledLocations.Contains(ad.Location))
            {
                m_OnAdFailure.Invoke();
                ShowInterstitialFinished();
                return;
            }

            if (!LandanoInternetReachability.Instance.IsInternetReachable)
            {
                m_OnAdFailure.Invoke();
                ShowInterstitialFinished();
                return;
            }

            if (SingletonComponent<FlowManager>.Instance.CurrentView != null)
            {
                m_ViewLocation = SingletonComponent<FlowManager>.Instance.CurrentView.name;
            }
            else
            {
                m_ViewLocation = string.Empty;
            }

            // Lower priority values are tried first because the list is sorted ascending before
            // being queued.
            m_ListOfAdServices = new Queue<KeyValuePair<string, int>>(Configuration.ListOfAdServices.OrderBy(entry => entry.Value));

            if (m_ListOfAdServices.Count > 0)
            {
                // The location must be set before IncreaseAttempt, which counts attempts under
                // m_LocationBeingShown.
                m_LocationBeingShown = ad.Location;
                m_LocationPrefix = ad.LocationPrefix;
                m_IsAttemptingToShowAd = true;
                IncreaseAttempt();
                m_RequestedReward = ad.RewardValue;
                ShowAd();
            }
            else
            {
                m_ViewLocation = string.Empty;
                m_OnAdFailure.Invoke();
                ShowInterstitialFinished();
            }
        }
        private static void PreLoadAd(Advertisement ad)
        {
            // A preload that arrives while a service is busy is ignored.
            if (m_CurrentProcessingAdService == null)
            {
                m_LocationBeingCached = ad.Location;
                m_LocationPrefix = ad.LocationPrefix;
                if (IsAdvertisementEnabled)
                {
                    m_ListOfAdServices.Clear();
                    //Sort by value, so we can loop from top to bottom 
                    m_ListOfAdServices = new Queue<KeyValuePair<string, int>>(Configuration.ListOfAdServices.OrderBy(entry => entry.Value));

                    CacheRewardAd();
                }
            }
        }

        private static void AdResultCallback(bool success)
        {
            if (success)
            {
                m_IsPreloadSuccess = false;
                m_LastShownTime = AdUtils.GetUnixTimestamp();
                m_OnAdSuccess.Invoke();
                // Both events are built before ShowInterstitialFinished clears the current service
                // and location that BuildTelemetry reads. The plain event is built first because
                // the mediation event clears m_SecondaryAdService.
                TelemetryEvent telemetryEvent = BuildTelemetry(AD_IMPRESSION, m_LocationBeingShown);
                TelemetryEvent telemetryEventForMediation = BuildTelemetry(AD_IMPRESSION, m_LocationBeingShown, true);
                ShowInterstitialFinished();
                LogTelemetry(telemetryEvent);
                LogTelemetry(telemetryEventForMediation);
            }
            else { ShowAd(); }
        }

        private static void AdResultPreloadCallback(bool success)
        {
            m_IsPreloadSuccess = success;
            m_OnPreloadResult.Invoke(success, m_LocationBeingCached);

            if (success)
            {
                // The oldest name is dropped only once the queue already holds more than ten, so
                // at most eleven are kept.
                if (m_PreloadServiceName.Count > PRELOAD_SERVICE_NAME_MAX) { m_PreloadServiceName.Dequeue(); }
                m_PreloadServiceName.Enqueue(m_LastCachedAdService);

                FinishedCaching();
            }
            else { CacheRewardAd(); }
        }
        #endregion

        #region RequestQueue
        private static void ProcessQueue()
        {
            // Only one request runs at a time; the finishing methods call this again so the next
            // queued request starts.
            if (m_CurrentProcessingAdService == null)
            {
                AdRequest adRequest = AdRequestQueue.Get();
                if (adRequest != null && adRequest.Ad != null)
                {
                    if (adRequest.Type == AdRequest.eType.PRELOAD_AD)
                    {
                        PreLoadAd(adRequest.Ad);
                    }
                    else
                    {
                        DisplayAd(adRequest.Ad);
                    }
                }
            }
        }

        private static AdRequest CreateRequest(Advertisement ad, AdRequest.eType type)
        {
            AdRequest adReq = new AdRequest(ad, type);
            return adReq;
        }
        #endregion

        private static void ShowInterstitialFinished()
        {
            m_IsAttemptingToShowAd = false;
            // Clears the remaining fallback services so that a later attempt starts from a fresh
            // queue.
            m_ListOfAdServices.Clear();
            m_LocationBeingShown = string.Empty;
            if (m_CurrentProcessingAdService != null && m_CurrentProcessingAdService.Advertisement != null)
            {
                m_CurrentProcessingAdService.Advertisement.CleanHandlerInstance();
            }
            m_CurrentProcessingAdService = null;
            m_RequestedReward = 0;
            // OnAdResult fires after the state is cleared, and ProcessQueue runs last so the next
            // request starts from a clean state.
            m_OnAdResult.Invoke();
            ProcessQueue();
        }
        private static void FinishedCaching()
        {
            m_LocationBeingCached = string.Empty;
            if (m_CurrentProcessingAdService != null && m_CurrentProcessingAdService.Advertisement != null)
            {
                m_CurrentProcessingAdService.Advertisement.CleanHandlerInstance();
            }
            m_CurrentProcessingAdService = null;
            m_IsProcessCaching = false;
            // Any remaining fallback services are dropped, and ProcessQueue then starts the next
            // pending request.
            m_ListOfAdServices.Clear();
            ProcessQueue();
        }
        private static int IncreaseAttempt()
        {
            // The saved count is reloaded before incrementing, so a saved 4 becomes 5 and is saved
            // again. A new location is seeded with 0, takes any saved count, and then goes up by
            // one.
            if (m_LocationAttemptCount.ContainsKey(m_LocationBeingShown))
            {
                LoadAttempt(m_LocationBeingShown);
                m_LocationAttemptCount[m_LocationBeingShown]++;
                SaveAttempt(m_LocationBeingShown);
            }
            else
            {
                m_LocationAttemptCount.Add(m_LocationBeingShown, 0);
                LoadAttempt(m_LocationBeingShown);
                m_LocationAttemptCount[m_LocationBeingShown]++;
                SaveAttempt(m_LocationBeingShown);
            }

            return m_LocationAttemptCount[m_LocationBeingShown];
        }

        private static void SaveAttempt(string locationName)
        {
            SaveManager.Instance.Save(locationName, m_LocationAttemptCount[locationName]);
        }
        private static void LoadAttempt(string locationName)
        {
            m_LocationAttemptCount[locationName] = SaveManager.Instance.Load(locationName, m_LocationAttemptCount[locationName]);
        }
        private static void ResetAttemptCount()
        {
            // Iterates over a copy of the keys because entries are removed inside the loop. Only
            // locations already counted in memory have their saved keys removed.
            foreach (string entry in m_LocationAttemptCount.Keys.ToArray())
            {
                if (m_LocationAttemptCount.ContainsKey(entry))
                {
                    m_LocationAttemptCount.Remove(entry);
                    SaveManager.Instance.Remove(entry);
                }
            }
        }
        private static void CheckCountryChange(string newCountry)
        {
            if (!IsUnknownCountryCode(newCountry))
            {
                // Saved attempt counts, birth year, underage flag and warning count are cleared
                // only when both the saved and the new country are known and they differ.
                if (!IsUnknownCountryCode(m_LastCountryInitialized) &&
                    m_LastCountryInitialized != newCountry)
                {
                    ResetAttemptCount();
                    SaveManager.Instance.Remove("BIRTHYEAR");
                    SaveManager.Instance.Remove("UNDERAGE");
                    SaveManager.Instance.Remove(WARNING_FREQUENCY);
                }
                // The new code is saved, while m_LastCountryInitialized itself is read from
                // storage only in Initialize.
                SaveManager.Instance.Save(LAST_COUNTRY_INITIALIZED, newCountry);
            }
        }

        private static bool IsUnknownCountryCode(string countryCode)
        {
            bool isUnknown = string.IsNullOrEmpty(countryCode);
            // Null or empty counts as unknown, in addition to whatever DataServerClientLocale
            // treats as unknown.
            isUnknown |= DataServerClientLocale.IsUnknownCountryCode(countryCode);

            return isUnknown;
        }

        private static void OnInternetStatusChanged(bool isReachable)
        {
            if (isReachable)
            {
                // Initialize does nothing after its first run, but InitializeServices runs every
                // time the connection returns.
                Initialize();
                InitializeServices();
            }
        }

        private static TelemetryEvent BuildTelemetry(string eventKey, string location,
            bool includeMediationData = false)
        {
            string adType = m_CurrentAdType.ToString().ToUpper();
            string serviceName = string.Empty;
            location = location.ToUpper();

            if (m_CurrentProcessingAdService != null)
            {
                serviceName = m_CurrentProcessingAdService.ServiceName;
            }

            // Missing parts are replaced with UNKNOWN so that identifier segments are never empty.
            if (string.IsNullOrEmpty(adType)) { adType = UNKNOWN_CODE; }
            if (string.IsNullOrEmpty(location)) { location = UNKNOWN_CODE; }
            if (string.IsNullOrEmpty(serviceName)) { serviceName = UNKNOWN_CODE; }

            // Ad-prompt events use the oldest recorded preloaded service and remove it from the
            // queue, replacing the current service name.
            if (eventKey == AD_PROMPT && m_PreloadServiceName.Count > 0) { serviceName = m_PreloadServiceName.Dequeue(); }

            string identifier = string.Empty;
            TelemetryEvent telemetryEvent;

            if (!includeMediationData)
            {
                // For example, eventKey ADIMPRESSION, ad type INTERSTITIAL, location MENU and
                // service SVC give ADIMPRESSION.INTERSTITIAL.MENU.SVC, with the secondary service
                // appended as a fifth segment when set.
                identifier = eventKey + '.' + adType + '.' + location + '.' + serviceName;
                if (!string.IsNullOrEmpty(m_SecondaryAdService))
                {
                    identifier += '.' + m_SecondaryAdService;
                }
                telemetryEvent = new TelemetryEvent(identifier);
                telemetryEvent.AddParameter("view", m_ViewLocation);
                telemetryEvent.AddParameter("custom", "True");
            }
            else
            {
                string primaryMediationAdvertisementService = null;
                if (!string.IsNullOrEmpty(m_SecondaryAdService))
                {
                    // When a secondary service is set, it names the event, the primary service
                    // goes into the mediationService parameter, and the secondary is cleared so it
                    // appears in only one mediation event.
                    primaryMediationAdvertisementService = serviceName;
                    serviceName = m_SecondaryAdService;
                    m_SecondaryAdService = null;
                }
                identifier = eventKey + '.' + serviceName;
                telemetryEvent = new TelemetryEvent(identifier);
                telemetryEvent.AddParameter("view", m_ViewLocation);
                telemetryEvent.AddParameter("custom", "True");
                if (!string.IsNullOrEmpty(primaryMediationAdvertisementService))
                {
                    telemetryEvent.AddParameter("mediationService", primaryMediationAdvertisementService);
                }
            }

            
            return telemetryEvent;

        }
        private static void LogTelemetry(TelemetryEvent telemetryEvent)
        {
            if (telemetryEvent != null)
            {
                // Events are passed on only when not null.
                LandanoTelemetry.LogEvent(telemetryEvent, true);
            }
        }

        private static void OnResponseReceivedFromServer(DynamicConfiguration configuration)
        {
            // Setting this flag lets InitializeServices run, which the call at the end of this
            // method depends on.
            m_OnServerResponseReceived = true;
            AdvertisementStatusHandler.CreateAdvertisementServices();
            CheckCountryChange(SingletonComponent<DataServerClient>.Instance.ClientCountryCode);
            // Initialized becomes true here, after the server response, not when Initialize runs.
            if (!m_InitializeCompleted) { m_InitializeCompleted = true; }

            UpdateUnderageStatus();
            InitializeServices();
        }

        private static void InitConfigurations()
        {
            if (m_Configuration == null)
            {
                m_Configuration = DynamicConfiguration.Create<AdvertisementHelperConfiguration>();
                // Unsubscribing before subscribing keeps one handler, and subscribing before Load
                // puts the handler in place before any response can be raised.
                m_Configuration.ServerResponseReceived -= OnResponseReceivedFromServer;
                m_Configuration.ServerResponseReceived += OnResponseReceivedFromServer;
                m_Configuration.Load();
            }
        }
        #endregion
    }
}
