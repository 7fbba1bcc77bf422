/*
 * Runs the ads debugging screen. It subscribes to the advertisement helper's ready event and keeps
 * a short list of recent app names in a JSON file in the temporary cache. When initialization is
 * requested, it starts the helper and CBWrapper behind a spinner that blocks input. When the
 * helper reports ready, it hides the spinner, notifies listeners, closes the data-server panel,
 * opens the QA or developer panel chosen in mode selection, and fills that panel's location
 * dropdown. Panel buttons call back through the static Instance to show or preload ads, either
 * through the helper or directly through a wrapper looked up by service name.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Landano.Advertisements;
using Landano.Chartboost;
using TelraTia.JsonUtilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AdsDebugManager : MonoBehaviour
{
    /// <summary>
    /// Location names for the active panel's dropdown; both location setters rebuild it from empty
    /// and hand it to the panel each time.
    /// </summary>
    private List<string>               m_AdsLocationNames  = new List<string>();
    /// <summary>
    /// Recent app names, loaded in Awake in reverse of stored order and extended by
    /// AddAppNameToRecent.
    /// </summary>
    private List<string>               m_RecentAppNames    = new List<string>();
    /// <summary>
    /// Key given to JSONFile.DefaultPathWithKey for the JSON file's first initialization in Awake.
    /// </summary>
    private const string               ADS_CONFIG_TO_DOWNLOAD_FILE       = "configstodownload";
    public const string                AD_TYPE_REWARD                    = "Reward";
    public const string                AD_TYPE_INTERSTITIAL              = "Interstitial";
    /// <summary>
    /// Animation clip names: the first is played on a main panel as it opens, the second on the
    /// data-server panel as it closes.
    /// </summary>
    private const string               MAIN_PANEL_OPEN                   = "PanelOpen";
    private const string               DS_PANEL_CLOSE                    = "DSClose";
    
    [SerializeField] protected Button       m_QuitButton;
    [SerializeField] private   EventSystem  m_EventSystem;
    [SerializeField] private   RectTransform m_Spinner;
    [SerializeField] private   Text         m_LoadingText;
    /// <summary>
    /// Panel that ad actions read; LoadPanel replaces it with the component on whichever panel it
    /// opens, so calls made before that use the serialized reference.
    /// </summary>
    [SerializeField] private   BaseDebuggerUI m_AdsUI;
    [SerializeField] private   ModeSelection m_ModeSelection;
    [SerializeField] private   Animation    m_DevPanel;
    [SerializeField] private   Animation    m_QAPanel;    
    [SerializeField] private   Animation    m_DataserverPanel;
    
    private string              m_RecentAppNamePath;
    /// <summary>
    /// Keeps the helper and wrapper from being initialized more than once per manager instance.
    /// </summary>
    private bool                m_IsInitialized;
    /// <summary>
    /// Set once the spinner tween starts; while it is true, further requests to show the spinner do
    /// nothing.
    /// </summary>
    private bool                m_Scaling;
    
    public List<string>         RecentAppNames  { get { return m_RecentAppNames; } }
    /// <summary>
    /// Raised when the helper reports ads ready; with no subscriber a log line is written instead.
    /// </summary>
    public System.Action        OnAdsDebuggerReady;
    public System.Action        OnClosed;
    
    /// <summary>
    /// Searches the scene with FindObjectOfType on first access and caches the result; if none is
    /// found it stays null and the next access searches again.
    /// </summary>
    public  static AdsDebugManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<AdsDebugManager>();
            return instance;
        }
    }
    
    
    /// <summary>
    /// Unsubscribing from the static ready event stops a destroyed manager from being called when
    /// ads later report ready.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
        AdvertisementHelper.AdvertisementsReady -= AdvertisementInitialized;
    }

    /// <summary>
    /// Subscribing here, before InitializeModules can run, ensures the ready event raised after
    /// initialization reaches this object.
    /// </summary>
    void    Awake()
    {
        AdvertisementHelper.AdvertisementsReady += AdvertisementInitialized;
        m_RecentAppNamePath = Application.temporaryCachePath + "/RecentSearch.json";
        var   jsonFile = ScriptableObject.CreateInstance<JSONFile>();
        // The same JSONFile instance is pointed at the recent-search file below, if that file
        // holds valid JSON.
        jsonFile.Initialize(JSONFile.DefaultPathWithKey(ADS_CONFIG_TO_DOWNLOAD_FILE, true));
        
        // With no file, an empty one is created and the recent list stays empty; File.Create
        // returns an open stream, which is disposed at once to release the handle.
        if (!File.Exists(m_RecentAppNamePath))
        {
            Debug.Log("RecentSearch.json Doesn't exist, creating one");
            File.Create(m_RecentAppNamePath).Dispose();
        }
        else
        {
            var jsonContent = File.ReadAllText(m_RecentAppNamePath);
            if (jsonContent.isValidJson())
            {
                jsonFile.Initialize(m_RecentAppNamePath);
                var appNamesString = jsonFile.GetStringValue("AppNames", string.Empty);
                // Names are stored as one comma-joined string; reversing puts the last-added name
                // first, so stored "a,b,c" loads as c, b, a.
                m_RecentAppNames = appNamesString.Split(',').ToList();
                m_RecentAppNames.Reverse();       
            }
            else
            {
                // Invalid content is deleted rather than parsed; the next AddAppNameToRecent write
                // creates the file again.
                File.Delete(m_RecentAppNamePath);
            }
        }
        m_QuitButton.onClick.AddListener(()=>
        {
           Application.Quit();
        });
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so OnClosed listeners still run and can still
    /// reach this object.
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
        AdExtensions.SafeInvoke(OnClosed);
    }
    
    /// <summary>
    /// The spinner is shown and the EventSystem disabled before initialization starts; input stays
    /// blocked until AdvertisementInitialized runs.
    /// </summary>
    public void InitializeModules()
    {
        ToggleSpinnerAndLoading(true);
        StartCoroutine(IntializeModules());
    }

    /// <summary>
    /// Handles the helper's ready event: it restores input and informs listeners, then swaps panels
    /// and fills locations.
    /// </summary>
    private void    AdvertisementInitialized()
    {
        ToggleSpinnerAndLoading(false);
        if (OnAdsDebuggerReady != null)
            OnAdsDebuggerReady();
        else
            Debug.Log("No Active Listener found for AdsDebugManager");
        
        m_DataserverPanel.Play(DS_PANEL_CLOSE);
        // LoadPanel must run before SetLocationsForAllServices, or the locations would go to the
        // previous panel reference.
        LoadPanel();
        SetLocationsForAllServices();
    }
    
    /// <summary>
    /// Everything before the yield runs inside the StartCoroutine call, so initialization happens
    /// in the same frame it is requested.
    /// </summary>
    private IEnumerator IntializeModules()
    {
        if (!m_IsInitialized)
        {
            AdvertisementHelper.Initialize();
            CBWrapper.Load();    
            m_IsInitialized = true;    
        }
        
        yield return null;
    }

    /// <summary>
    /// In direct mode the wrapper for the selected service shows the ad, and if no wrapper matches
    /// that name nothing is shown; otherwise the helper is asked by location name.
    /// </summary>
    public void TriggerAd()
    {
        int priority = 0;
        if (m_AdsUI.MakeDirectCalls)
        {
            var wrapper = GetWrapperFromServiceName(m_AdsUI.AdServiceName);
            if (wrapper!=null)
                wrapper.ShowInterstitial(m_AdsUI.LocationName, string.Empty, priority, 1, null);
            return;
        }
        AdvertisementHelper.ShowInterstitial(m_AdsUI.LocationName, 0f, string.Empty);
    }

    
    public void    SetLocationsOnMainPanel(string serviceName)
    {
        if (string.IsNullOrEmpty(serviceName)) 
            return;
        m_AdsLocationNames.Clear();
        // A service name with no wrapper leaves the list empty. Only "CHARTBOOST" maps to one.
        var wrapper = GetWrapperFromServiceName(serviceName);
        var locations = wrapper != null ? wrapper.Configuration.Locations : null;
        if (locations != null)
        {
            foreach (var entry in locations)
            {
                m_AdsLocationNames.Add(entry.Location);    
            }    
        }
        // An empty list is still passed on; AdsDebugUI then shows a placeholder entry and disables
        // its controls.
        m_AdsUI.SetLocations(m_AdsLocationNames);
    }

    /// <summary>
    /// Merges locations across every configured service. Each key is uppercased so it can match the
    /// wrapper switch, and a location shared by two services is listed once, in first-seen order.
    /// </summary>
    public void SetLocationsForAllServices()
    {
        m_AdsLocationNames.Clear();
        foreach (var data in AdvertisementHelper.Configuration.ListOfAdServices)
        {
            var wrapper = GetWrapperFromServiceName(data.Key.ToUpper());
            var locations = wrapper != null ? wrapper.Configuration.Locations : null;
            if (locations != null)
            {
                foreach (var entry in locations)
                {
                    if (!m_AdsLocationNames.Contains(entry.Location) )
                    {
                        m_AdsLocationNames.Add(entry.Location);    
                    }
                    
                }    
            }
        }
        m_AdsUI.SetLocations(m_AdsLocationNames);
    }
    
    /// <summary>
    /// Above eight names the list is emptied before the check, so it never holds more than nine;
    /// with nine stored, any call leaves only the given name.
    /// </summary>
    public void AddAppNameToRecent(string appName)
    {
        if (m_RecentAppNames.Count > 8)
        {
            m_RecentAppNames.Clear();
        }
        // A name already present causes no write, so the file changes only when a name is added.
        if (!m_RecentAppNames.Contains(appName))
        {
            var savedAppNames = new Dictionary<string, string>();
            m_RecentAppNames.Add(appName);
            savedAppNames.Add("AppNames", string.Join(",", m_RecentAppNames.ToArray()));
            // The whole list is rewritten as a single AppNames entry holding the comma-joined
            // names in list order; Awake reverses them on the next load.
            File.WriteAllText(m_RecentAppNamePath, savedAppNames.toJson());
        }
    }

    /// <summary>
    /// Direct mode preloads a reward video through the selected service's wrapper; otherwise the
    /// helper preloads an interstitial at that location.
    /// </summary>
    public void PreLoadVideo(string location)
    {
        if (m_AdsUI.MakeDirectCalls)
        {
            var wrapper = GetWrapperFromServiceName(m_AdsUI.AdServiceName);
            if (wrapper != null)
                wrapper.PreLoadRewardVideo(location, string.Empty, 0, null);
            return;
        }
        AdvertisementHelper.PreLoadInterstitial(location);
    }

    /// <summary>
    /// Any user type other than QA, including NONE, opens the developer panel.
    /// </summary>
    public void LoadPanel()
    {
        if (m_ModeSelection.UserType == ModeSelection.eUserType.QA)
        {
            m_QAPanel.gameObject.SetActive(true);
            m_AdsUI =  m_QAPanel.GetComponent<BaseDebuggerUI>();
            m_QAPanel.Play(MAIN_PANEL_OPEN);
        }
        else
        {
            m_DevPanel.gameObject.SetActive(true);
            m_AdsUI =  m_DevPanel.GetComponent<BaseDebuggerUI>();
            m_DevPanel.Play(MAIN_PANEL_OPEN);
        }
    }
    /// <summary>
    /// The hide branch calls iTween.Stop with no arguments, which stops every running tween and not
    /// only the spinner's.
    /// </summary>
    private void ToggleSpinnerAndLoading(bool show)
    {
        if (show)
        {
            if (!m_Scaling)
            {
                // Pulses the spinner to 1.3 scale and back in a linear ping-pong at speed 3 until
                // the tweens are stopped.
                iTween.ScaleTo(m_Spinner.gameObject, iTween.Hash("x", 1.3f, "y", 1.3f, "z", 1.3f, "speed", 3f, "loopType", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
                m_EventSystem.enabled = false;
                m_Spinner.gameObject.SetActive(true);
                m_LoadingText.gameObject.SetActive(true);
                m_Scaling = true;
            }
        }
        else
        {
            iTween.Stop();
            m_EventSystem.enabled = true;
            m_Spinner.gameObject.SetActive(false);
            m_LoadingText.gameObject.SetActive(false);
        }

    }
    
    private static AdsDebugManager instance;
    
    /// <summary>
    /// Matches exact upper-case names only; any other string, including "chartboost" in lower case,
    /// returns null.
    /// </summary>
    private AdWrapper GetWrapperFromServiceName(string serviceName)
    {
        switch (serviceName)
        {
            case "CHARTBOOST":
                return AdvertisementHelper.GetAdWrapper<CBWrapper>();
 
        }

        return null;
    }

}
