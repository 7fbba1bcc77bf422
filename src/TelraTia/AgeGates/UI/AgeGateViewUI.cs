/*
 * Component that binds the serialized parts of an age gate view and lets callers toggle sections
 * and set the close action. Each Show or Enabled property keeps its value in a serialized flag
 * and, when set, applies it to the matching object. The inspector values are only stored until a
 * setter runs. The close button and the full-screen close button both release into one handler
 * that calls CloseButtonAction, subscribed in OnEnable and removed in OnDisable. Most other
 * properties just hand out the referenced components for outside code to arrange.
 */
namespace TelraTia.AgeGates.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using TelraTia.BelnoTra;

    public class AgeGateViewUI : MonoBehaviour, IAgeGateViewUI
    {
		#region FIELDS

        /// <summary>
        /// Initial flag values. The getters return them, but they reach the objects only when the
        /// matching setter is called.
        /// </summary>
        [SerializeField] private bool                   m_ShowLeavingAppDisclaimer           = true;
        [SerializeField] private bool                   m_ShowCloseButton                    = true;
        [SerializeField] private bool                   m_ShowChallengeMessage               = true;
        [SerializeField] private bool                   m_ShowTitle                          = true;
        [SerializeField] private bool                   m_FullScreenCloseButtonEnabled       = true;
        /// <summary>
        /// Both this and m_FullScreenCloseButton feed OnCloseButtonReleased, and either may be left
        /// unassigned.
        /// </summary>
        [SerializeField] private BUIButton              m_CloseButton                        = default;
        [SerializeField] private RectTransform          m_CloseButtonGraphic                 = default;
        [SerializeField] private BUIButton              m_FullScreenCloseButton              = default;
        [SerializeField] private BUIText                m_LeavingAppDisclaimerText           = default;
        [SerializeField] private GameObject             m_ChallengeMessage                   = default;
        [SerializeField] private GameObject             m_TitleText                          = default;
        [SerializeField] private BUIImage               m_TopSectionBackground               = default;
        [SerializeField] private GameObject             m_ChallengePromptText                = default;
        [SerializeField] private GameObject             m_UserInputField                     = default;
        [SerializeField] private GameObject             m_KeypadNumbers                      = default;
        [SerializeField] private GameObject             m_InputLayout                        = default;
        [SerializeField] private RectTransform          m_Background                         = default;
        [SerializeField] private BUIGrayscaleImage      m_BackgroundGrayscaleImage           = default;
        [SerializeField] private VerticalLayoutGroup    m_VerticalLayout                     = default;
        [SerializeField] private VerticalLayoutGroup    m_RightTextVerticalLayout            = default;
        [SerializeField] private AgeGateKeypad          m_Keypad                             = default;
        [SerializeField] private AgeGateLabels          m_Labels                             = default;

        /// <summary>
        /// The fields under this header and the next are grouped in the inspector. Nothing in this
        /// class reads them besides their getters.
        /// </summary>
        [Header("Shape Gate Specific")]
        [SerializeField] private GameObject             m_KeypadShapes                       = default;
        [SerializeField] private BUIGrayscaleImage      m_KeypadBackground                   = default;
        
        [Header("Image Shape Gate Specific")]
        [SerializeField] private BUIImage               m_AppImage                           = default;
        [SerializeField] private BUIImage               m_TitleBackground                    = default;

        /// <summary>
        /// Called on release of either close button; when null, releases do nothing.
        /// </summary>
        private Action m_CloseButtonAction = default;

		#endregion


		#region PROPERTIES

        public RectTransform CloseButtonGraphic
        {
            get { return m_CloseButtonGraphic; }
        }

        /// <summary>
        /// Assigning replaces any earlier action, since only one is held.
        /// </summary>
        public Action CloseButtonAction
        {
            get { return m_CloseButtonAction; }
            set { m_CloseButtonAction = value; }
        }

        public bool ShowChallengeMessage
        {
            get { return m_ShowChallengeMessage; }
            set { SetShowChallengeMessage(value); }
        }

        public bool ShowCloseButton
        {
            get { return m_ShowCloseButton; }
            set { SetShowCloseButton(value); }
        }

        /// <summary>
        /// Setting this toggles the full-screen button's component, not its GameObject.
        /// </summary>
        public bool FullScreenCloseButtonEnabled
        {
            get { return m_FullScreenCloseButtonEnabled; }
            set { SetFullScreenButtonState(value); }
        }

        /// <summary>
        /// Setting this shows or hides the disclaimer text's parent object.
        /// </summary>
        public bool ShowLeavingAppDisclaimer
        {
            get { return m_ShowLeavingAppDisclaimer; }
            set { SetShowLeavingAppDisclaimer(value); }
        }

        public BUIText LeavingAppDisclaimerText
        {
            get { return m_LeavingAppDisclaimerText; }
        }

        public GameObject ChallengePromptText
        {
            get { return m_ChallengePromptText; }
        }

        public GameObject UserInputField
        {
            get { return m_UserInputField; }
        }

        public GameObject KeypadNumbers
        {
            get { return m_KeypadNumbers; }
        }

        public GameObject KeypadShapes
        {
            get { return m_KeypadShapes; }
        }

        public BUIGrayscaleImage KeypadBackground
        {
            get { return m_KeypadBackground; }
        }

        public RectTransform Background
        {
            get { return m_Background; }
        }

        public BUIGrayscaleImage BackgroundGrayscaleImage
        {
            get { return m_BackgroundGrayscaleImage; }
        }

        public VerticalLayoutGroup VerticalLayout
        {
            get { return m_VerticalLayout; }
        }

        public VerticalLayoutGroup RightTextVerticalLayout
        {
            get { return m_RightTextVerticalLayout; }
        }

        public AgeGateKeypad Keypad
        {
            get { return m_Keypad; }
        }

        public AgeGateLabels Labels
        {
            get { return m_Labels; }
        }

        public bool ShowTitle
        {
            get { return m_ShowTitle; }
            set { SetShowTitle(value); }
        }

        public GameObject InputLayout
        {
            get { return m_InputLayout; }
        }

        public BUIImage TopSectionBackground
        {
            get { return m_TopSectionBackground; }
        }

        public BUIImage AppImage
        {
            get { return m_AppImage; }
        }

        public BUIImage TitleBackground
        {
            get { return m_TitleBackground; }
        }

		#endregion


		#region METHODS (UNITY)

        /// <summary>
        /// Unsubscribing here pairs with OnEnable, so repeated enable and disable cycles leave one
        /// handler per button.
        /// </summary>
        void OnDisable()
        {
            UnregisterDelegates();
        }

        void OnEnable()
        {
            RegisterDelegates();
        }

		#endregion


		#region METHODS

        /// <summary>
        /// Unassigned buttons are skipped. The same method is added to both buttons, so a release
        /// of either runs the same action.
        /// </summary>
        private void RegisterDelegates()
        {
            if (m_CloseButton != null)
            {
                m_CloseButton.Released += OnCloseButtonReleased;
            }

            if (m_FullScreenCloseButton != null)
            {
                m_FullScreenCloseButton.Released += OnCloseButtonReleased;
            }
        }

        private void UnregisterDelegates()
        {
            if (m_CloseButton != null)
            {
                m_CloseButton.Released -= OnCloseButtonReleased;
            }

            if (m_FullScreenCloseButton != null)
            {
                m_FullScreenCloseButton.Released -= OnCloseButtonReleased;
            }
        }

		#endregion


		#region METHODS (CALLBACKS)

        private void OnCloseButtonReleased(IBUIButton button)
        {
            // Without an action set, a release does nothing.
            if (m_CloseButtonAction != null)
            {
                m_CloseButtonAction();
            }
        }

		#endregion


		#region METHODS (PRIVATE)

        /// <summary>
        /// Like the other setters below, this stores the flag even when the object is unassigned,
        /// so the getter reports the requested state either way.
        /// </summary>
        private void SetShowChallengeMessage(bool isVisible)
        {
            m_ShowChallengeMessage = isVisible;

            if (m_ChallengeMessage != null)
            {
                m_ChallengeMessage.SetActive(isVisible);
            }
        }

        /// <summary>
        /// Toggles the title GameObject directly; unlike AgeGateLabels.Title, the text content
        /// plays no part.
        /// </summary>
        private void SetShowTitle(bool isVisible)
        {
            m_ShowTitle = isVisible;

            if (m_TitleText != null)
            {
                m_TitleText.SetActive(isVisible);
            }
        }

        /// <summary>
        /// Only this close button is hidden; the full-screen button is controlled separately.
        /// </summary>
        private void SetShowCloseButton(bool isVisible)
        {
            m_ShowCloseButton = isVisible;

            if (m_CloseButton != null)
            {
                m_CloseButton.gameObject.SetActive(isVisible);
            }
        }

        /// <summary>
        /// Disables the button component while its GameObject stays active.
        /// </summary>
        private void SetFullScreenButtonState(bool isActive)
        {
            m_FullScreenCloseButtonEnabled = isActive;

            if (m_FullScreenCloseButton != null)
            {
                m_FullScreenCloseButton.enabled = isActive;
            }
        }

        private void SetShowLeavingAppDisclaimer(bool isVisible)
        {
            m_ShowLeavingAppDisclaimer = isVisible;

            // Both the text and its parent must exist. Toggling the parent hides everything under
            // it along with the text.
            if (m_LeavingAppDisclaimerText != null && m_LeavingAppDisclaimerText.transform.parent != null)
            {
                m_LeavingAppDisclaimerText.transform.parent.gameObject.SetActive(isVisible);
            }
        }

		#endregion
	}
}
