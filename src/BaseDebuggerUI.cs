/*
 * Shared panel behaviour for the ads debugger. On enable it shows the app title, bundle id and
 * server mode, and on Start it wires the preload, show and location controls to the manager
 * singleton. Its LocationName property uses the free-text field's value in place of the "Custom
 * Location" entry. Subclasses override the service name, the direct-call flag and SetLocations,
 * which here only appends options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Landano.Advertisements;
using TelraTia.Initialization;

public class BaseDebuggerUI : MonoBehaviour
{
    [SerializeField] protected  Dropdown        m_LocationsDropdown;
    [SerializeField] protected  InputField      m_CustomLocation;
    [SerializeField] protected  GameObject      m_CustomLocationTitle;
    [SerializeField] protected  Button          m_PreLoadButton;
    [SerializeField] protected  Toggle          m_IsRewardAd;
    [SerializeField] protected  Button          m_ShowAdButtonFired;
    [SerializeField] protected  Text            m_AppTile;
    [SerializeField] protected  Text            m_ConsoleTitle;
    [SerializeField] protected  Text            m_BundleId;
    [SerializeField] protected  Text            m_ServerMode;
    
    public      const string    CUSTOM = "Custom Location";
    
    /// <summary>
    /// With "Custom Location" selected and "shop" typed, this returns "shop"; any other caption is
    /// returned unchanged.
    /// </summary>
    public  string      LocationName
    {
        get
        {
            if (m_LocationsDropdown.captionText.text == CUSTOM)
            {
                return m_CustomLocation.text;
            }
            return m_LocationsDropdown.captionText.text;
        }
    }
    

    public virtual string AdServiceName
    {
        get { return string.Empty; }
    }
    
    /// <summary>
    /// Defaults to false, so for panels without an override the manager always goes through the
    /// helper.
    /// </summary>
    public      virtual bool        MakeDirectCalls { get { return false; } }

    /// <summary>
    /// The server line reads the static flag set when a host URL was built; red text marks the
    /// staging server.
    /// </summary>
    public virtual void OnEnable()
    {
        m_ConsoleTitle.text = m_AppTile.text;
        m_BundleId.text = Application.identifier;
        m_ServerMode.text = "Using Production server";
        if (LandanoS3Demo.IsUsingDevServer)
        {
            m_ServerMode.text = "Using staging server";
            m_ServerMode.color = Color.red;
        }
    }
    
    public virtual void Start()
    {
        m_PreLoadButton.onClick.AddListener (new UnityEngine.Events.UnityAction(() =>
        {
            AdsDebugManager.Instance.PreLoadVideo(LocationName);
        }) );
        
        // Preloading is enabled only while the reward toggle is on.
        m_IsRewardAd.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(a => {
            m_PreLoadButton.interactable = m_IsRewardAd.isOn;
        }));
        
        m_ShowAdButtonFired.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
        {
            AdsDebugManager.Instance.TriggerAd();
        }));
        
        // The custom field and its title appear for the custom entry and hide for any other; the
        // activeSelf check skips SetActive calls when they are already hidden.
        m_LocationsDropdown.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>(a =>
        {
            if (m_LocationsDropdown.captionText.text ==  CUSTOM)
            {
                m_CustomLocation.gameObject.SetActive(true);
                m_CustomLocationTitle.SetActive(true);
            }
            else if (m_CustomLocation.gameObject.activeSelf)
            {
                m_CustomLocation.gameObject.SetActive(false);
                m_CustomLocationTitle.SetActive(false);
            }
        }));
    }

    /// <summary>
    /// Only appends; existing options are not cleared here.
    /// </summary>
    public virtual void    SetLocations(List<string> locations)
    {
        m_LocationsDropdown.AddOptions(locations);
    }
}
