/*
 * Lets the user pick an app from a remote data server and start the ads debugger for it. Changing
 * the environment dropdown fetches the app list from the production or development host, creates
 * one grid button per play-store app, and shows buttons for recent names. Typing in the name field
 * filters the grid by case-insensitive substring. Confirming initializes the data-server client
 * with the typed name and host, then has the manager initialize modules and record the name as
 * recent.
 */
using System.Collections;
using System.Collections.Generic;
using TelraTia.Initialization;
using UnityEngine;
using UnityEngine.UI;

public class LandanoS3Demo : MonoBehaviour
{
    /// <summary>
    /// Raised with the app name after a config request completes without a network error.
    /// </summary>
    public System.Action<string>                m_AppSelectionMade;
    /// <summary>
    /// Grid buttons keyed by app name, created in GetAppList and used by both the filter and the
    /// recent-search display.
    /// </summary>
    private Dictionary<string, GameObject>      m_SpawnedGridList   = new Dictionary<string, GameObject>();
    /// <summary>
    /// Scratch list for the filter handler, cleared after each pass.
    /// </summary>
    private List<GameObject>                    m_ActiveList        = new List<GameObject>();

    [SerializeField] private InputField         m_DataServerCLientName;
    [SerializeField] private GameObject         m_GridTemplate;
    [SerializeField] private GameObject         m_GridParent;
    [SerializeField] private Text               m_NoInternet;
    [SerializeField] private Button             m_DataServerConfirmButton;
    [SerializeField] private Dropdown           m_EnvironmentDropdown;
    private List<string>                        m_AppList;
    
    private const string PRODUCTION_SERVER_HOST = "https://dataserver.example/";
    private const string DEVELOPMENT_SERVER_HOST = "https://staging.example/";
    public static bool IsUsingDevServer = false;
    private void    Awake()
    {
        // Empty text hides all buttons and shows recent apps; otherwise, once a list is loaded,
        // only buttons whose names contain the text, ignoring case, are shown, so "play" matches
        // "a.googleplay".
        m_DataServerCLientName.onValueChanged.AddListener(a =>
        {
                      
            if (m_DataServerCLientName.text == string.Empty)
            {
                DisableGridObjects();
                EnableRecentSearch();
                return;
            }

            if (m_AppList != null)
            {
                DisableGridObjects();
                foreach (var appName in m_AppList)
                {
                    if (m_DataServerCLientName.text != string.Empty && appName.ToUpper().Contains(m_DataServerCLientName.text.ToUpper()))
                    {
                        // Lookup by name relies on every listed app having a button from
                        // GetAppList.
                        m_ActiveList.Add(m_SpawnedGridList[appName]);
                    }
                }

                foreach (var activeObject in m_ActiveList)
                {
                    activeObject.SetActive(true);
                }
                m_ActiveList.Clear();
                // Rebuilds the grid's layout now, so the shown buttons reflow in this frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_GridParent.GetComponent<RectTransform>());     
            }
        });

        m_EnvironmentDropdown.onValueChanged.AddListener(a =>
        {
            // The dropdown is locked while the list fetch runs.
            m_EnvironmentDropdown.interactable = false;
            StartCoroutine(GetAppList());
            // Setting the field fires its change listener, so the grid is filtered by the active
            // app name from framework settings.
            m_DataServerCLientName.text = FrameworkSettings.Instance.Get<DataServerClientSettings>().ActiveAppName;
        });
        m_DataServerConfirmButton.onClick.AddListener(()=> DownloadConfigs(m_DataServerCLientName.text));

        // When offline at start, the dropdown is locked and a notice shown, so no list fetch can
        // begin.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            m_EnvironmentDropdown.interactable = false;
            m_NoInternet.gameObject.SetActive(true);
        }
    }
    
    IEnumerator GetAppList()
    {
        // The host is chosen from the dropdown caption at the time of the request.
        var url = GetHostUrl() + "v1/apps";
        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        
        if (www.isNetworkError)
        {
            Debug.Log(www.error + url);
            yield break;
        }
        
        var fullString = www.downloadHandler.text;
        // The response is split on commas and each part is trimmed of quotes, brackets and spaces;
        // ["a.googleplay", "b.ios"] gives a.googleplay and b.ios, and only the first is kept.
        var m_AppList1 = fullString.Split(',');
        
        m_AppList = new List<string>(m_AppList1.Length);
        foreach (var appName in m_AppList1)
        {
            var playStoreName = appName.Trim('"', '[', ']', ' ');
            if (playStoreName.ToUpper().Contains("GOOGLEPLAY"))
            {
                m_AppList.Add(playStoreName);    
            }
        }

        // The name field and confirm button are enabled only after a fetch without a network
        // error.
        m_DataServerCLientName.interactable = true;
        m_DataServerConfirmButton.interactable = true;
        
        
        foreach (var appName in m_AppList)
        {
            var gridObject =  Instantiate(m_GridTemplate, m_GridParent.transform);
            gridObject.transform.localScale = Vector3.one;
            gridObject.GetComponentInChildren<Text>().text = appName;
            m_SpawnedGridList.Add(appName, gridObject);
        }
        EnableRecentSearch();
    }

    /// <summary>
    /// Public hook for a grid button that passes its label; setting the field runs the filter, and
    /// then every button is hidden.
    /// </summary>
    public void    onClick(Text appName)
    {
        m_DataServerCLientName.text = appName.text;
        DisableGridObjects();
    }
    
    private void    EnableRecentSearch()
    {
        // Only recent names that have a button are shown; cached names missing from the fetched
        // list are skipped.
        if (AdsDebugManager.Instance.RecentAppNames.Count > 0)
        {
            foreach (var recentApp in AdsDebugManager.Instance.RecentAppNames)
            {
                if (m_SpawnedGridList.ContainsKey(recentApp))
                {
                    m_SpawnedGridList[recentApp].SetActive(true);    
                }
            
            }
        }
    }
    
    private void DisableGridObjects()
    {
        foreach (var gridObject in m_SpawnedGridList.Values)
        {
            if (gridObject.activeSelf)
                gridObject.SetActive(false);
        }
    }

    /// <summary>
    /// Picking the development host also sets the static flag that panels read for their server
    /// label.
    /// </summary>
    private string GetHostUrl()
    {
        var url = PRODUCTION_SERVER_HOST;
        if (IsDevelopment())
        {
            IsUsingDevServer = true;
            url = DEVELOPMENT_SERVER_HOST;
        }

        return url;
    }

    /// <summary>
    /// True when the caption contains "development" in any case.
    /// </summary>
    private bool   IsDevelopment()
    {
        var isDevelopment = false;
        var captionString = m_EnvironmentDropdown.captionText.text.ToLower();
        if (captionString.Contains("development"))
        {
            isDevelopment = true;
        }

        return isDevelopment;
    }
    
    IEnumerator RequestDataServerFile( string appName )
    {
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
        yield return null;
        var url = GetHostUrl() + "v1/configs/" + appName;
        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        if(www.isNetworkError) 
        {
            Debug.Log(www.error);
        }
        else 
        {
            Debug.Log(www.downloadHandler.text);
            if (m_AppSelectionMade != null)
                m_AppSelectionMade(appName);
        
        }
    }

    /// <summary>
    /// The emptiness check reads the field rather than the argument; at the confirm button's call
    /// site they are the same text.
    /// </summary>
    private void DownloadConfigs(string appName)
    {
        if (m_DataServerCLientName.text == string.Empty)
        {
            Debug.LogError("Dataserverclient name is empty");
            return;
        }
        var appId = appName;
        SingletonComponent<DataServerClient>.Instance.Initialize(appId, "EN", GetHostUrl(), DataServerClient.eDataServerCallbackMode.Single);
        AdsDebugManager.Instance.InitializeModules();
        AdsDebugManager.Instance.AddAppNameToRecent(appName);
    }
}
