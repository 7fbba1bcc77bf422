/*
 * Start screen for choosing QA or developer mode. Either mode button records the type, plays the
 * data-server panel's open animation and hides this selector, while Load Game closes the whole
 * debugger. The manager reads UserType when ads are ready to decide which panel to open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeSelection : MonoBehaviour
{
    [SerializeField] private Button m_QAMode;
    [SerializeField] private Button m_DevMode;
    [SerializeField] private Button m_LoadGame;
    [SerializeField] private Animation m_DataserverPanel;
    public enum eUserType
    {
        NONE = 0,
        QA,
        DEV
    }

    /// <summary>
    /// Stays NONE until a mode button is pressed; the manager opens the developer panel for NONE.
    /// </summary>
    private eUserType m_UserType;
    
    public  eUserType   UserType    { get { return m_UserType; } }
    
    void    Awake()
    {
        m_QAMode.onClick.AddListener(()=>
        {
           SetUserType(eUserType.QA);
        });
        m_DevMode.onClick.AddListener(()=>
        {
            SetUserType(eUserType.DEV);
        });
        m_LoadGame.onClick.AddListener(()=>
        {
            AdsDebugManager.Instance.Close();
        });
    }

    private void SetUserType(eUserType userType)
    {
        m_UserType = userType;    
        m_DataserverPanel.Play("DSOpen");
        gameObject.SetActive(false);
    }
}
