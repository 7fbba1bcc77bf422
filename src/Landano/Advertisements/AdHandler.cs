/*
 * Runs one ad request as a short-lived MonoBehaviour. ManageAd or ManagePreloadRewardVideo stores
 * an ordered list of AdEntry candidates and a callback. Update then tries the candidates one at a
 * time, asking the current advertisement service to show or cache each. Results arrive through the
 * service's OnAdStatusReceived event, which Awake subscribes to and OnDestroy removes. A failure
 * lets Update advance to the next candidate, while a success or running out of candidates destroys
 * the GameObject, and OnDestroy then reports the outcome to the callback once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
using TelraTia.Telemetry;
using Landano.Advertisements.Services;
using Landano.Advertisements.Utilities;

namespace Landano.Advertisements
{
    /// <summary>
    /// A class used to Handle all ad calls
    /// </summary>
    public class AdHandler : MonoBehaviour
    {

        #region flowConstants        
        private const string FLOW_ACTION_GO_TO_AGE_GATE_POPUP = "GO_TO_ADVERTISEMENT_AGE_GATE_POPUP";        
        private const string CACHE_RESULT = "ADCACHERESULT";
        private const string UNKNOWN_LOCATION = "UNKNOWN";
        #endregion

        protected AdConfig.AdType m_AdType = AdConfig.AdType.Interstitial;
        protected IOrderedEnumerable<AdConfig.AdEntry> m_AdEntryList;        
        protected Action<bool> m_Callback;
        /// <summary>
        /// Starts true so that Update does nothing until InitHandler clears it. While true, Update
        /// waits for a service status before it tries another entry.
        /// </summary>
        protected bool m_IsCurrentlyProcessingAd = true;
        protected AdConfig.AdEntry m_AdBeingProcessed;
        
        protected bool m_AdFailed;
        protected bool m_PreloadSuccess;
        protected bool m_PreloadFailed;
        protected bool m_AdSuccess;

        protected bool m_IsPreloadAction;

        /// <summary>
        /// Index of the next candidate in m_AdEntryList. It only grows, so each entry is tried at
        /// most once per handler.
        /// </summary>
        private int m_CurrentAdEntryIndex;

        /// <summary>
        /// Guards CleanUpHandler so that timers are stopped and Destroy is called only once, even
        /// if a success status and an exhausted list both reach it.
        /// </summary>
        private bool m_IsDestroyed;

        /// <summary>
        /// An init method to handle setting things up
        /// </summary>
        /// <param name="adEntry"></param>
        /// <param name="callback"></param>
        /// <param name="testMode"></param>
        public virtual void ManageAd(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback, bool testMode)
        {
            // Starts a display request; the next Update asks the service to show the first
            // candidate.
            InitHandler(adEntry, callback, false);            
        }

        /// <summary>
        /// An init method to handle setting things up for preloading
        /// </summary>
        /// <param name="adEntry"></param>
        /// <param name="callback"></param>
        public virtual void ManagePreloadRewardVideo(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback = null)
        {
            // Starts a caching request. When the handler is destroyed, the callback receives
            // m_PreloadSuccess instead of m_AdSuccess.
            InitHandler(adEntry, callback, true);            
        }

        protected virtual void Awake()
        {
            // The volume is saved before any ad plays so it can be restored after AD_DISPLAYED
            // sets it to 0.
            m_AudioListenerVolume = AudioListener.volume;
            AdvertisementStatusHandler.CurrentAdvertisementService.OnAdStatusReceived += OnCallbackReceived;            
        }

        protected virtual void OnDestroy()
        {
            AdvertisementStatusHandler.CurrentAdvertisementService.OnAdStatusReceived -= OnCallbackReceived;

            // Chooses which flag to report by request kind. If no success status arrived, both
            // flags are still false, so an exhausted list reports false.
            if (m_Callback != null)
            {
                if (m_IsPreloadAction)
                {
                    m_Callback(m_PreloadSuccess);
                }
                else
                {
                    m_Callback(m_AdSuccess);
                }

                m_Callback = null;
            }
        }

        /// <summary>
        /// sets up all common handler state
        /// </summary>
        /// <param name="adEntry"></param>
        /// <param name="callback"></param>
        protected virtual void InitHandler(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback, bool isPreloading)
        {
            m_Callback = callback;
            m_AdEntryList = adEntry;
            m_IsPreloadAction = isPreloading;
            m_IsCurrentlyProcessingAd = false;
        }

        /// <summary>
        /// A virtual method that sets up a service.
        /// </summary>
        /// <param name="id"></param>
        protected virtual void PreLoadAdService(string id)
        {
            // Update waits until OnCallbackReceived clears m_IsCurrentlyProcessingAd. Whatever
            // issues the cache request must therefore lead to a status on OnAdStatusReceived, or
            // the handler stays on this entry.
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_REQUESTED);
            AdvertisementStatusHandler.CurrentAdvertisementService.StartAdvertisementTimer(AdvertisementTimerTracker.eTimerType.AD_CACHING);        
        }

        /// <summary>
        /// A virtual method that calls the service
        /// </summary>
        protected virtual void CallService()
        {            
            // As with caching, the handler moves on only after the display request produces a
            // status through OnAdStatusReceived.
            AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_REQUESTED);
            AdvertisementStatusHandler.CurrentAdvertisementService.StartAdvertisementTimer(AdvertisementTimerTracker.eTimerType.AD_DISPLAY);            
        }

        protected virtual void HandleRewardResult(AdRewardInfo.eRewardResult status)
        {
            AdvertisementHelper.AdRewardResult(status);
        }

        protected virtual void CleanUpHandler()
        {
            if (!m_IsDestroyed)
            {
                // Stops the timers of every service, not only the current one. Destroy takes
                // effect at the end of the frame, which then runs OnDestroy and the callback.
                AdvertisementStatusHandler.StopAdvertisementTimerForAllServices();
                Destroy(gameObject);
                m_IsDestroyed = true;
            }
        }

        protected virtual void TriggerAgeGate(Action<bool> callback = null)
        {
            // The popup opens only when the entry asks for it, and the callback is not invoked
            // here otherwise. With prefix "Home" and location "Default", the LOCATION label is
            // "Home : Default".
            if (m_AdBeingProcessed.UseAgeGate)
            {
                Dictionary<string, object> flowParams = new Dictionary<string, object>();
                flowParams["LOCATION"] = m_AdBeingProcessed.LocationPrefix + " : " + m_AdBeingProcessed.Location;
                flowParams["PARAMETER"] = callback;
                SingletonComponent<FlowManager>.Instance.TriggerAction(FLOW_ACTION_GO_TO_AGE_GATE_POPUP, flowParams, null, LoadSceneMode.Additive);
            }
        }

        private void Update()
        {
            if (!m_IsCurrentlyProcessingAd)
            {
                m_IsCurrentlyProcessingAd = true;
                // Candidates are walked in the order of the ordered sequence. If three candidates
                // all time out, entries 0, 1 and 2 are tried in three separate status rounds; then
                // the index equals Count() and the handler cleans up with a false result.
                if (m_CurrentAdEntryIndex < m_AdEntryList.Count())
                {
                    m_AdBeingProcessed = m_AdEntryList.ElementAt(m_CurrentAdEntryIndex);
                    m_CurrentAdEntryIndex++;

                    m_AdType = m_AdBeingProcessed.AdType();
                    // Publishes the type of the entry being tried through the shared
                    // AdvertisementHelper, so other code that reads CurrentAdType sees it during
                    // this attempt.
                    AdvertisementHelper.CurrentAdType = m_AdType;

                    if (!m_AdFailed || !m_PreloadFailed)
                    {
                        if (m_IsPreloadAction)
                        {
                            PreLoadAdService(m_AdBeingProcessed.Id);
                        }
                        else
                        {
                            CallService();
                        } 
                    }
                }
                else
                {
                    CleanUpHandler();
                }
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                // Resumes the current service's timer whenever the app regains focus.
                AdvertisementStatusHandler.CurrentAdvertisementService.ResumeTimer();
            }
        }

        private float m_AudioListenerVolume;

        /// <summary>
        /// A method that receives the results of the ad call and processes the results.
        /// </summary>
        /// <param name="adService"></param>
        private void OnCallbackReceived(AdvertisementService adService)
        {            
            // Builds a telemetry name such as "ADCACHERESULT.DEFAULT.<service name>.<status>". The
            // location is upper-cased, or "UNKNOWN" when null, and every status is logged,
            // AD_DISPLAYED included.
            string location = m_AdBeingProcessed.Location == null ? UNKNOWN_LOCATION : m_AdBeingProcessed.Location.ToUpper();
            string eventString = string.Format("{0}.{1}.{2}.{3}", CACHE_RESULT, location, adService.ServiceInfo.ServiceName, adService.AdvertisementStatus);
            TelemetryEvent telemEvent = new TelemetryEvent(eventString);
            LandanoTelemetry.LogEvent(telemEvent, true);

            // Any status received ends the timer of the service that reported it.
            adService.StopAdvertisementTimer();

            switch (adService.AdvertisementStatus)
            {                   
                case AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED:
                    // Audio is muted while an ad is on screen and restored from the volume saved
                    // in Awake when the ad is dismissed or a cache succeeds.
                    AudioListener.volume = 0f;
                    break;
                case AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS:                 
                // m_AdSuccess and m_PreloadSuccess are set here, so OnDestroy reports the success.
                case AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED:
                    // Both flags come from the one status, so only one can be true: a cache
                    // success sets m_PreloadSuccess and a dismissal sets m_AdSuccess.
                    m_PreloadSuccess = adService.AdvertisementStatus == AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS;
                    m_AdSuccess = adService.AdvertisementStatus == AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED;
                    AudioListener.volume = m_AudioListenerVolume;
                    CleanUpHandler();
                    break;
                case AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED:
                case AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_TIME_OUT:
                case AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED:
                case AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_TIME_OUT:                
                    m_AdFailed = false;
                    m_PreloadFailed = false;
                    // Clearing this flag lets the next Update try the next candidate, or clean up
                    // when none remain.
                    m_IsCurrentlyProcessingAd = false;
                    break;
            }
        }
    }
}
