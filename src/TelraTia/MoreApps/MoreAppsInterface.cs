/*
 * Drives an Android web view that shows a "more apps" page and reacts to command strings the page
 * sends back. Awake loads saved tap counters, registers for reachability changes, tells
 * MoreAppsManager the panel is opening and places an overlay near the GUI camera.
 * ShowMoreAppsWebView starts a loading timeout and opens or re-shows the web view. HandleCommand
 * parses the page's callbacks and dispatches them to handlers that close the panel, open the store
 * or a URL, or report an error. When the content age gate is enabled, the chosen store or URL
 * action is stored and replayed in OnAgeGateClosed after success. CloseMoreApps is the common
 * exit: it logs the exit, closes the web view, notifies the manager, can destroy this GameObject,
 * and sets m_IsClosing so later callbacks do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelraTia.BelnoTra.Interfaces;
using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.SaveGame;
using TelraTia.Telemetry;
using UnityEngine;
using UnityEngine.Networking;
using TelraTia.Localization;
using UnityEngine.SceneManagement;

namespace TelraTia.MoreApps
{
    /// <summary>
    /// Provides a prefab interface for the MoreApps panel in android
    /// </summary>
    public class MoreAppsInterface : MonoBehaviour
    {
        /// <summary>
        /// Save key recording whether the page has ever finished loading; it decides whether
        /// HandleCommandLoaded sends the one-time unique view event.
        /// </summary>
        private const string SAVE_MANAGER_MORE_APPS_VIEWED_KEY = "MORE_APPS_ALREADY_VIEWED";
        private const string MORE_APPS_LOCATION = "MoreApps";

        private const string TELEMETRY_MORE_APPS_PAGE_UNIQUE_VIEW = "MoreApps.PageUniqueView";
        private const string TELEMETRY_MORE_APPS_PAGE_VIEW = "MoreApps.PageView";
        private const string TELEMETRY_MORE_APPS_PAGE_ERROR = "MoreApps.PageError";
        private const string TELEMETRY_MORE_APPS_PAGE_TIMEOUT = "MoreApps.PageTimeout";
        private const string TELEMETRY_MORE_APPS_PAGE_EXIT = "MoreApps.PageExit";
        private const string TELEMETRY_MORE_APPS_PAGE_SERVED = "MoreApps.PageServed";
        private const string TELEMETRY_MORE_APPS_PAGE_TAPPED = "MoreApps.PageTapped";
        private const string TELEMETRY_MORE_APPS_APP_STORE_REQUESTED = "MoreApps.AppStoreRequested";
        private const string TELEMETRY_MORE_APPS_APP_STORE_SHOWN = "MoreApps.AppStoreShown";
        private const string TELEMETRY_MORE_APPS_LEFT_APP = "MoreApps.LeftApp";
        private const string TELEMETRY_MORE_APPS_DOWNLOAD_TAPPED = "MoreApps.DownloadTapped";
        /// <summary>
        /// Used both as a telemetry event name and as the SaveManager key that records whether the
        /// first-download event was already sent.
        /// </summary>
        private const string TELEMETRY_MORE_APPS_FIRST_APP_DOWNALODED = "MoreApps.FirstAppDownloaded";
        /// <summary>
        /// User property names, sent through LandanoTelemetry.SetUserProperties rather than as
        /// events.
        /// </summary>
        private const string TELEMETRY_USER_PROPERTY_MORE_APPS_BUTTON_TAPPED = "MoreApps_ButtonTapped";
        private const string TELEMETRY_USER_PROPERTY_MORE_APPS_DOWNLOAD_TAPPED = "MoreApps_DownloadTapped";
        private const string TELEMETRY_USER_PROPERTY_MORE_APPS_FIRST_APP_DOWNLOADED = "MoreApps_FirstAppDL";
        private const string TELEMETRY_APP_PAYLOAD = "AppClickedOn";

        /// <summary>
        /// Flow action that opens the content age gate; the view key below is compared with
        /// FlowManager's current and last active view to tell whether the gate is on screen.
        /// </summary>
        private const string FLOW_MORE_APPS_CONTENT_VERIFICATION = "GO_TO_MORE_APPS_CONTENT_VERIFICATION";
        private const string VIEW_MORE_APPS_CONTENT_VERIFICATION = "MORE_APPS_CONTENT_VERIFICATION";

        private const string CALLBACK_PREFIX = "jcallback://";
        private const string CALLBACK_COMMAND_PREFIX = "command";
        private const string CALLBACK_COMMAND_LOADED = "moreAppsLoaded";
        private const string CALLBACK_COMMAND_CLOSE = "close";
        private const string CALLBACK_COMMAND_CLOSE_FINISHED = "closeFinished";
        private const string CALLBACK_COMMAND_OPEN_STORE = "openStorePreview";
        private const string CALLBACK_COMMAND_OPEN_URL = "openUrl";
        private const string CALLBACK_COMMAND_NUMBER_CODE_FAILED = "ageGailFailed";
        private const string CALLBACK_COMMAND_NUMBER_CODE_CANCELED = "ageGailCancled";
        private const string CALLBACK_COMMAND_ERROR = "moreAppsError";
        private const char COMMAND_SEPARATOR = '/';
        /// <summary>
        /// Seconds to wait for the page's loaded command before treating the load as failed;
        /// low-end devices get 25 instead of 15.
        /// </summary>
        private const float MORE_APPS_LOADING_TIMEOUT = 15.0f;
        private const float MORE_APPS_LOADING_TIMEOUT_LOW_END = 25.0f;
        /// <summary>
        /// Passed to the age gate view as MAX_ATTEMPTS.
        /// </summary>
        private const int MORE_APPS_CONTENT_AGE_GATE_MAX_ATTEMPTS = 2;
        private const string NO_INTERNET_POPUP_MSG_KEY = "NO_INTERNET_POPUP_MSG";
        /// <summary>
        /// Resources path of the default overlay prefab, used only when the manager gives no custom
        /// overlay path.
        /// </summary>
        private const string MORE_APPS_PAGE_OVERLAY_RESOURCE = "MoreAppsOverlayScreen";
        private const string FLOW_CLOSE_KEY = "CLOSE";
        private const string FLOW_CONFIRM_BUTTON_MSG = "CONFIRM_BUTTON_MSG";
        /// <summary>
        /// Save keys for lifetime tap counters, so counts keep growing across sessions.
        /// </summary>
        private const string MORE_APPS_BUTTON_PRESSED_SAVE_KEY = "MORE_APPS_BUTTON_PRESSED";
        private const string MORE_APPS_DOWNLOAD_PRESSED_SAVE_KEY = "MORE_APPS_DOWNLOAD_PRESSED";

        /// <summary>
        /// Store target held while the content age gate is shown and read back in OnAgeGateClosed.
        /// </summary>
        private string m_StorePreviewAppId = string.Empty;
        private string m_StorePreviewActionUrl = string.Empty;

        /// <summary>
        /// Kept in a field so the same delegate can be unregistered in OnDestroy.
        /// </summary>
        protected LandanoInternetReachability.OnReacheabiltyChanged m_InternetReachabilityCallback;
        protected bool m_MoreAppsPageAlreadyViewed;
        /// <summary>
        /// Set only by HandleCommandLoaded; the timeout coroutine reports an error if it is still
        /// false when the wait ends.
        /// </summary>
        protected bool m_IsMoreAppsViewLoaded;
        /// <summary>
        /// After the first open the native web view is only hidden and re-shown, never opened again
        /// by this object.
        /// </summary>
        protected bool m_IsMoreAppsWebViewInitialized;
        /// <summary>
        /// Set when an error arrives while the age gate view is current; OnAgeGateClosed then runs
        /// the error path instead of the stored action.
        /// </summary>
        protected bool m_IsHandlingError;
        /// <summary>
        /// Set by CloseMoreApps and OnDestroy; ShowMoreAppsWebView and OnAgeGateClosed return early
        /// once it is true.
        /// </summary>
        protected bool m_IsClosing;
        protected int m_MoreAppsButtonTappedCount;
        protected int m_DownloadButtonTappedCount;
        protected bool m_FirstAppDLDataSent;

        /// <summary>
        /// Which deferred action OnAgeGateClosed runs on success; set by HandleCommandOpenStore or
        /// HandleCommandOpenUrl.
        /// </summary>
        private PostAgeGateActionType m_PostContentAgeGateAction;
        private string m_OpenUrl;
        /// <summary>
        /// Instance of the overlay prefab, parented to this object; turned off while the age gate
        /// is up and back on if the gate is left without success or failure.
        /// </summary>
        private GameObject m_TouchBlocker;
        private enum PostAgeGateActionType{
            None,
            OpenUrl,
            OpenStore
        }

        //=================================================================
        private void Awake()
        {
            // Counters default to 0 when nothing has been saved yet.
            m_MoreAppsButtonTappedCount = SaveManager.Instance.Load(MORE_APPS_BUTTON_PRESSED_SAVE_KEY, 0);
            m_DownloadButtonTappedCount = SaveManager.Instance.Load(MORE_APPS_DOWNLOAD_PRESSED_SAVE_KEY, 0);

            m_InternetReachabilityCallback = InternetStatusChange;
            LandanoInternetReachability.Instance.RegisterCallback(m_InternetReachabilityCallback);
            // Each Awake counts as one more-apps button tap: the manager is notified and the
            // persisted button counter is incremented below.
            MoreAppsManager.Instance.MoreAppsOpeningCallback();
            
            SendTelemetryMoreAppsButtonPressed();
            m_MoreAppsPageAlreadyViewed = SaveManager.Instance.Load(SAVE_MANAGER_MORE_APPS_VIEWED_KEY, false);

            MoreAppsManager.Instance.HideMoreAppsButtonImmediately(false);
            GameObject prefabOverlay = null;
            // A custom overlay path from the manager takes priority; if the load yields no
            // GameObject, the error is logged and no overlay exists.
            if (!string.IsNullOrEmpty(MoreAppsManager.Instance.CustomOverlayPath))
                prefabOverlay = Resources.Load(MoreAppsManager.Instance.CustomOverlayPath ) as GameObject;
            else prefabOverlay = Resources.Load(MORE_APPS_PAGE_OVERLAY_RESOURCE ) as GameObject;
            
            if(prefabOverlay != null)
            {
                m_TouchBlocker = Instantiate(prefabOverlay) as GameObject;
                m_TouchBlocker.transform.parent = gameObject.transform;
                // Places the overlay one unit from the GUI camera toward z = 0: a camera at z =
                // -10 gives -9, at z = 10 gives 9, and at exactly 0 gives -1.
                Vector3 overlayPosition = CameraManager.Instance.GUICamera.transform.position.z < 0 ?
                    new Vector3( 0, 0, CameraManager.Instance.GUICamera.transform.position.z + 1) :
                    new Vector3( 0, 0, CameraManager.Instance.GUICamera.transform.position.z -1);
                m_TouchBlocker.transform.position = overlayPosition;
            }
            else
            {
                Debug.LogError("Overlay prefab is null");
            }

            // Loaded so the first-download telemetry in OpenStore fires only once per save data.
            m_FirstAppDLDataSent = SaveManager.Instance.Load(TELEMETRY_MORE_APPS_FIRST_APP_DOWNALODED, false);
        } // Awake
        
        //=================================================================
        private void OnDestroy()
        {
            // Marked before stopping coroutines so an age gate callback arriving after destruction
            // returns early.
            m_IsClosing = true;
            StopAllCoroutines();

            
            // During teardown the reachability singleton may already be gone; unregistering is
            // skipped then.
            if (!LandanoInternetReachability.IsInstanceNull)
            {
                LandanoInternetReachability.Instance.UnRegisterCallback(m_InternetReachabilityCallback);
            }
        }
        //=================================================================
        void OnApplicationPause(bool pause)
        {
            // Going to the background tells the manager focus was lost, then closes and destroys
            // the panel.
            if (pause)
            {
		MoreAppsManager.Instance.WebViewLostFocus = true;
                CloseMoreApps(true);
            }
        }
        //=================================================================
        public void ShowMoreAppsWebView()
        {
            m_TouchBlocker.SetActive(true);
            // A panel that has started closing neither starts the timeout nor touches the web
            // view.
            if (m_IsClosing)
            {
                return;
            }

            // Started by name so HandleCommandLoaded can stop it with the same string.
            StartCoroutine("StartLoadingTimeout");
            if (!m_IsMoreAppsWebViewInitialized)
            {
                // The first call creates the native web view from this GameObject's name, the
                // manager's content URL and its caching setting.
                bool enabledMoreAppsCaching = MoreAppsManager.Instance.Configuration.WebViewCaching;

                MoreAppsAndroid.OpenMoreAppsWebView(gameObject.name, MoreAppsManager.Instance.ContentURL, enabledMoreAppsCaching);
                m_IsMoreAppsWebViewInitialized = true;
            }
            else
            {
                ShowWebView();
            }
        }
        //=================================================================
        protected void InternetStatusChange(bool isReachable)
        {
            // Only losing connectivity matters; regaining it does nothing here.
            if (!isReachable)
            {
                HandleMoreAppsError();
            }
        }
        //=================================================================
        protected void HandleMoreAppsError()
        {
            // If the age gate view is on top, it is closed through the flow manager and the flag
            // makes OnAgeGateClosed close the panel and show the error; otherwise that happens
            // now.
            if(SingletonComponent<FlowManager>.Instance.CurrentViewNode.Key == VIEW_MORE_APPS_CONTENT_VERIFICATION)
            {
                m_IsHandlingError = true;
                SingletonComponent<FlowManager>.Instance.TriggerAction(FLOW_CLOSE_KEY, null, null, LoadSceneMode.Additive);
            }
            else
            {
                HandleMoreAppsErrorInCurrentView();
            }
        }
        //=================================================================
        protected void HandleMoreAppsErrorInCurrentView()
        {
            // Unity defers Destroy to the end of the frame, so the error dialog is still shown
            // after the close.
            CloseMoreApps(true);
            ShowErrorMessage();
        }

        //=================================================================
        protected virtual void OpenStore(string appId, string url)
        {
	    MoreAppsAndroid.SendToAnalytics();
            // First download only: logs the event with the URL, reuses the dictionary after Clear
            // for the user property with the same URL, then persists the flag.
            if (!m_FirstAppDLDataSent)
            {
                Dictionary<string, string> eventDetails = new Dictionary<string, string>();
                eventDetails.Add(TELEMETRY_MORE_APPS_FIRST_APP_DOWNALODED, url);
                MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_FIRST_APP_DOWNALODED, eventDetails, true);
                eventDetails.Clear();
                eventDetails.Add(TELEMETRY_USER_PROPERTY_MORE_APPS_FIRST_APP_DOWNLOADED, url);
                LandanoTelemetry.SetUserProperties(eventDetails);
                m_FirstAppDLDataSent = true;
                SaveManager.Instance.Save(TELEMETRY_MORE_APPS_FIRST_APP_DOWNALODED, m_FirstAppDLDataSent);
            }

            // The panel is closed and destroyed before leaving for the store, and the served,
            // shown and left-app events are logged afterwards.
            CloseMoreApps(true);
            Utils.OpenStore(appId, url);
            if (!MoreAppsManager.IsInstanceNull)
                MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_SERVED, null, true);
            LandanoTelemetry.LogEvent(TELEMETRY_MORE_APPS_APP_STORE_SHOWN, null, true);
            LandanoTelemetry.LogEvent(TELEMETRY_MORE_APPS_LEFT_APP, null, true);
        }
        //=================================================================
        [ContextMenu("ShowContentAgeGate")]
        protected virtual void ShowContentAgeGate()
        {
            // The web view is hidden rather than closed, so OnAgeGateClosed can re-show it with
            // ShowWebView if the gate is left without success or failure.
            HideMoreAppsWebView();
            var data = new Dictionary<string, object>();
            // Settings for the age gate view; CLOSED_ACTION routes its result back to
            // OnAgeGateClosed.
            data.Add("CLOSED_ACTION", new Action<TelraTia.AgeGates.AgeGate.eResult>(OnAgeGateClosed));
            data.Add("SHOW_LEAVING_NOTE", true);
            data.Add("MAX_ATTEMPTS", MORE_APPS_CONTENT_AGE_GATE_MAX_ATTEMPTS);
            data.Add("AGE_GATE_FIRING_LOCATION", MORE_APPS_LOCATION);
            SingletonComponent<FlowManager>.Instance.TriggerAction(FLOW_MORE_APPS_CONTENT_VERIFICATION, data, null, LoadSceneMode.Additive);
            m_TouchBlocker.SetActive(false);
        }
        //=================================================================
        protected virtual void ShowErrorMessage()
        {
            ShowMessageBox(LocalizationManager.Instance.GetLocalizedString(NO_INTERNET_POPUP_MSG_KEY));
        }
        //=================================================================
        protected void SpinnerCancel(string commandString)
        {
            // Hides the spinner, then closes and destroys the panel through the default argument.
            Utils.ShowSpinner(false);
            CloseMoreApps();
        }

        //=================================================================
        protected void HandleCommand(string commandString)
        {
            if (commandString.StartsWith(CALLBACK_PREFIX))
            {
                commandString = commandString.Remove(0, CALLBACK_PREFIX.Length);
            }

            string[] commandStrings = commandString.Split(COMMAND_SEPARATOR);
            // Strings with a single part or without "command" as the first part are ignored
            // without logging.
            if (commandStrings.Length > 1 && commandStrings[0] == CALLBACK_COMMAND_PREFIX)
            {
                string command = commandStrings[1];
                if (command == CALLBACK_COMMAND_LOADED)
                {
                    HandleCommandLoaded();
                }
                else if (command == CALLBACK_COMMAND_OPEN_STORE && commandStrings.Length == 4)
                {
                    // The download counter and store-requested event are recorded before any age
                    // gate, so they count taps whether or not the store is finally opened.
                    SendTelemetryDownloadButtonPressed();
                    LandanoTelemetry.LogEvent(TELEMETRY_MORE_APPS_APP_STORE_REQUESTED, null, true);
                    string appId = commandStrings[2];
                    string actionUrl = Uri.UnescapeDataString(commandStrings[3]);
                    HandleCommandOpenStore(appId, actionUrl);
                }
                else if (command == CALLBACK_COMMAND_CLOSE)
                {
                    // Closing destroys by default; when a third part is present, bool.TryParse
                    // sets false on failure, so "close/abc" keeps the object alive just like
                    // "close/false".
                    bool destroyInstantly = true;
                    if (commandStrings.Length >= 3)
                    {
                        bool.TryParse(commandStrings[2], out destroyInstantly);
                    }
		 
                    HandleCommandClose(destroyInstantly);
                }
                else if (command == CALLBACK_COMMAND_ERROR)
                {
                    HandleCommandError();
                }
                // this differs from the open store command in which we do not want to perform any calculations that we do with the store.
                else if (command == CALLBACK_COMMAND_OPEN_URL && commandStrings.Length == 3)
                {
                    // Exactly three parts are needed; the URL part is percent-decoded before use.
                    string url = Uri.UnescapeDataString(commandStrings[2]);
                    HandleCommandOpenUrl(url);
                }

                else
                {
                    // Also reached by openStorePreview or openUrl with the wrong number of parts.
                    Debug.Log("Unkown command: " + commandString);
                }
            }
        }
        protected IEnumerator StartLoadingTimeout()
        {
            float timeout = HardwareManager.Instance.IsLowEndDevice() ? MORE_APPS_LOADING_TIMEOUT_LOW_END : MORE_APPS_LOADING_TIMEOUT;
            yield return new WaitForSeconds(timeout);
            // Acts only when the loaded command never arrived; the wait in seconds is logged as
            // text, e.g. "15" or "25".
            if (!m_IsMoreAppsViewLoaded)
            {
                if (!MoreAppsManager.IsInstanceNull)
                {
                    Dictionary<string,string> campaignData = new Dictionary<string, string>();
                    campaignData["Timeout"] = timeout.ToString();
                    MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_TIMEOUT, campaignData, false);
                }
                HandleMoreAppsError();
            }
        }
        //=================================================================
        protected void CloseMoreApps(bool destroyInstantly = true)
        {
            
            // The exit event is logged on every close path, including errors, store opens and
            // pauses.
            if (!MoreAppsManager.IsInstanceNull)
                MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_EXIT, null, true);
            m_IsClosing = true;
            CloseMoreAppsWebView();
            MoreAppsManager.Instance.MoreAppsFinishedCallback();
            // With false the web view is closed and the manager notified, but this GameObject
            // stays alive.
            if (destroyInstantly)
            {
                Destroy(gameObject);
            }
        }
        //=================================================================
        protected void SendTelemetryMoreAppsButtonPressed()
        {
            // Increment, persist, then report the lifetime total as text, e.g. the fourth open
            // sets the property to "4".
            m_MoreAppsButtonTappedCount++;
            SaveManager.Instance.Save(MORE_APPS_BUTTON_PRESSED_SAVE_KEY, m_MoreAppsButtonTappedCount);
            Dictionary<string, string> eventDetails = new Dictionary<string, string>();
            eventDetails[TELEMETRY_USER_PROPERTY_MORE_APPS_BUTTON_TAPPED] = m_MoreAppsButtonTappedCount.ToString();
            LandanoTelemetry.SetUserProperties(eventDetails);
        }
        //=================================================================
        protected void SendTelemetryDownloadButtonPressed()
        {
            // Same counting as the button counter, for download taps.
            m_DownloadButtonTappedCount++;
            SaveManager.Instance.Save(MORE_APPS_DOWNLOAD_PRESSED_SAVE_KEY, m_DownloadButtonTappedCount);
            Dictionary<string, string> eventDetails = new Dictionary<string, string>();
            eventDetails[TELEMETRY_USER_PROPERTY_MORE_APPS_DOWNLOAD_TAPPED] = m_DownloadButtonTappedCount.ToString();
            LandanoTelemetry.SetUserProperties(eventDetails);
        }

        //=================================================================
        protected virtual void HandleCommandClose(bool destroyInstantly)
        {
            // Cleared before closing so the view no longer counts as loaded.
            m_IsMoreAppsViewLoaded = false;
            CloseMoreApps(destroyInstantly);
        }
        //=================================================================
        protected virtual void HandleCommandOpenStore(string appId, string actionUrl)
        {
            // The download tap is logged with the app id before the age gate decision; the
            // page-tapped event is logged after either branch.
            Dictionary<string, string> telemetryEventDetails = new Dictionary<string, string>();
            telemetryEventDetails[TELEMETRY_APP_PAYLOAD] = appId;
            LandanoTelemetry.LogEvent(TELEMETRY_MORE_APPS_DOWNLOAD_TAPPED, telemetryEventDetails, true);

            if (MoreAppsManager.Instance.Configuration.UseContentAgeGate)
            {
                // Target is stored for replay in OnAgeGateClosed once the gate succeeds.
                m_StorePreviewAppId = appId;
                m_StorePreviewActionUrl = actionUrl;
                m_PostContentAgeGateAction = PostAgeGateActionType.OpenStore;
                ShowContentAgeGate();
            }
            else
            {
                OpenStore(appId, actionUrl);
            }

            if (!MoreAppsManager.IsInstanceNull)
                MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_TAPPED, null, true);
        }
        //=================================================================
        protected virtual void HandleCommandLoaded()
        {
            // The unique view event fires once per save data; the page view event fires on every
            // load.
            if (!m_MoreAppsPageAlreadyViewed)
            {
                m_MoreAppsPageAlreadyViewed = true;
                SaveManager.Instance.Save(SAVE_MANAGER_MORE_APPS_VIEWED_KEY, true);
                
                if(!MoreAppsManager.IsInstanceNull)
                    MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_UNIQUE_VIEW, null, true);
            }
            if(!MoreAppsManager.IsInstanceNull)
                MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_PAGE_VIEW, null, true);
            m_IsMoreAppsViewLoaded = true;
            // Stops the timeout so a completed load is never reported as a timeout error.
            StopCoroutine("StartLoadingTimeout");
        }
        //=================================================================
        protected virtual void HandleCommandError()
        {
            HandleMoreAppsError();
            LandanoTelemetry.LogEvent(TELEMETRY_MORE_APPS_PAGE_ERROR, null, false);
        }
        //=================================================================
        protected static void CloseMoreAppsWebView()
        {
            // The manager is paused only while the web view is visible: closing and hiding unpause
            // it, ShowWebView pauses it.
            MoreAppsAndroid.CloseMoreAppsWebView();
            MoreAppsManager.Instance.Pause(false);
        }
        //=================================================================
        protected static void HideMoreAppsWebView()
        {
            MoreAppsAndroid.HideMoreAppsWebView();
            MoreAppsManager.Instance.Pause(false);
        }
        //=================================================================
        protected static void ShowWebView()
        {
            MoreAppsManager.Instance.Pause(true);
            MoreAppsAndroid.ShowMoreAppsWebView();
        }
        //=================================================================
        private void HandleCommandOpenUrl(string url)
        {
            // Same gate logic as store opens, but without download telemetry.
            if (MoreAppsManager.Instance.Configuration.UseContentAgeGate)
            {
                m_OpenUrl = url;
                m_PostContentAgeGateAction = PostAgeGateActionType.OpenUrl;
                ShowContentAgeGate();
            }
            else
            {
                OpenUrl(url);
            }
        }

        //=================================================================
        private void OpenUrl(string url)
        {
            // Reachability is checked before opening the native web view; otherwise the same
            // no-internet dialog as the error path is shown.
            if (LandanoInternetReachability.Instance.IsInternetReachable )
            {
                NativeWebViewManager.NativeWebViewShowView(url);
            }
            else
            {
                ShowMessageBox(LocalizationManager.Instance.GetLocalizedString(NO_INTERNET_POPUP_MSG_KEY));
            }
        }

        //=================================================================
        private void OnAgeGateClosed(TelraTia.AgeGates.AgeGate.eResult result)
        {
            // Results arriving after the panel began closing are ignored.
            if(m_IsClosing)
                return;
            // An error raised while the gate was on screen takes priority over the stored action.
            if (m_IsHandlingError)
            {
                HandleMoreAppsErrorInCurrentView();
                return;
            }
            // Results are handled only when the age gate view was the last active view.
            if(SingletonComponent<FlowManager>.Instance.LastActiveViewKey == VIEW_MORE_APPS_CONTENT_VERIFICATION)
            {
                // SUCCESS replays the stored action, FAILED closes and destroys the panel, and any
                // other result restores the overlay and re-shows the hidden web view.
                if(result == AgeGates.AgeGate.eResult.SUCCESS)
                {
                    switch(m_PostContentAgeGateAction)
                    {
                        case PostAgeGateActionType.OpenStore:
                            OpenStore(m_StorePreviewAppId, m_StorePreviewActionUrl);
                            break;
                        case PostAgeGateActionType.OpenUrl:
                            OpenUrl(m_OpenUrl);
                            break;
                        default:
                            Debug.LogWarning("No PostAgeGateAction specified");
                            break;
                    }
                }
                else if (result == AgeGates.AgeGate.eResult.FAILED)
                {
                    CloseMoreApps(true);
                }
		else
                {
                    m_TouchBlocker.SetActive(true);
                    ShowWebView();
                }

            }

        }
        //=================================================================
        private void ShowMessageBox(string message)
        {
            // The message is already localized, so localization is turned off; confirming triggers
            // the flow's CLOSE action.
            TelraTia.BelnoTra.Views.Dialogs.DialogBuilder builder = new DialogBuilder();
            builder.IsLocalized = false;
            builder.MessageText = message;
            builder.ConfirmButtonText = LocalizationManager.Instance.GetLocalizedString(FLOW_CONFIRM_BUTTON_MSG);
            builder.Confirmed += () => { SingletonComponent<FlowManager>.Instance.TriggerAction(FLOW_CLOSE_KEY,null,null, LoadSceneMode.Additive); };
            builder.ShowDialog();
        }
    } // MoreAppsInterface
} // namespace
