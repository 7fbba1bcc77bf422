/*
 * Extends the base debugger panel with a direct-call toggle, an ad-service dropdown and an ad-type
 * dropdown. The manager reads these through the overridden properties to decide how TriggerAd and
 * PreLoadVideo route requests. Its listeners ask the manager for fresh locations when the service
 * changes, or when the ad type changes in direct mode. SetLocations puts a one-line placeholder in
 * place of an empty list and disables the show controls.
 */
using System;
using System.Collections.Generic;
using Landano.Advertisements;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AdsDebugUI : BaseDebuggerUI
{

    [SerializeField] private Toggle  m_UseDirectCalls;
    [SerializeField] private Dropdown m_AdsServiceDropDown;
    [SerializeField] private InputField m_LocationPrefix;
    [SerializeField] private Button m_LoadDefaultAdsConfigsButton;
    [SerializeField] private Dropdown m_AdTypeDropdown;
    
    
    /// <summary>
    /// The caption text is returned as-is, and the manager compares it with upper-case service
    /// names.
    /// </summary>
    public  override string     AdServiceName   { get { return m_AdsServiceDropDown.captionText.text; } }
    public  string              AdType          { get { return m_AdTypeDropdown.captionText.text; } }
    public  override bool       MakeDirectCalls { get { return m_UseDirectCalls.isOn; } }
    
    public  override void Start()
    {
        // The base listeners for preload, show and the location dropdown are registered before the
        // ones below.
        base.Start();
        try
        {
            // Either state enables the Show button; turning direct calls off also locks the
            // service dropdown and unlocks the locations dropdown.
            m_UseDirectCalls.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(a => {
                m_ShowAdButtonFired.interactable = true;
                if (m_UseDirectCalls.isOn)
                {
                    m_AdsServiceDropDown.interactable = true;
                }
                else
                {
                    m_AdsServiceDropDown.interactable = false;
                    m_LocationsDropdown.interactable = true;
                }
            }));
            m_AdTypeDropdown.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>(a =>
            {
                if (MakeDirectCalls)
                {
                    // Preloading is allowed only when the ad type caption reads exactly "Reward".
                    m_PreLoadButton.interactable = m_AdTypeDropdown.captionText.text == "Reward";
                    AdsDebugManager.Instance.SetLocationsOnMainPanel(m_AdsServiceDropDown.captionText.text);
                }
            }));
            m_AdsServiceDropDown.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>(a =>
            {   
                AdsDebugManager.Instance.SetLocationsOnMainPanel(m_AdsServiceDropDown.captionText.text);
            }));
    
        }
        catch (Exception ex)
        {
            Debug.LogError("An error occurred: '{0}'" + ex);
        }
    }

    public    override void   SetLocations(List<string> locations)
    {
       
        m_LocationsDropdown.ClearOptions();
        // Option 0 of the service dropdown counts as no selection. With ad type Reward and service
        // "X", the placeholder reads "No Reward Locations in X config". The placeholder is added
        // to the list the caller passed in.
        if (locations.Count <= 0)
        {
            if (AdServiceName == m_AdsServiceDropDown.options[0].text)
            {
                locations.Add("No Service Selected");
            }
            else
            {
                locations.Add("No " + AdType + " Locations in " + AdServiceName + " config");
            }
            m_LocationsDropdown.interactable = false;
            m_ShowAdButtonFired.interactable = false;
        }
        else
        {
            m_LocationsDropdown.interactable = true;
            m_ShowAdButtonFired.interactable = true;
        }

        base.SetLocations(locations);
    }

}
