namespace Landano.CYLAVEL.MainMenu
{
    using System.Collections.Generic;
    using UnityEngine;
    using TelraTia.BelnoTra.Views.Dialogs;
    using Landano.CYLAVEL.AnouncementSystem;
    using Landano.CYLAVEL.MicroGames;
    using System.Linq;

    /// <summary>
    /// Class that plays out the unlocking animation of certain characters.
    /// </summary>
    public class CharacterUnlockingController : MonoBehaviour
    {
        #region Private Constants

        /// <summary>
        /// Duration for the full unlocking sequence animation.
        /// </summary>
        private const float SEQUENCE_DURATION = 3f;
        /// <summary>
        /// Duration for a single character unlocking animation.
        /// </summary>
        private const float SINGLE_CHARACTER_DURATION = 2f;
        /// <summary>
        /// Delay between animating characters.
        /// </summary>
        private const float SEQUENCE_DELAY = 0.2f;

        /// <summary>
        /// Custom purchase messagebox action.
        /// </summary>
        private const string GO_TO_PURCHASE_POPUP_ACTION = "GO_TO_POST_PURCHASE_MESSAGE_BOX";

        /// <summary>
        ///  Purchase text for unlock all.
        /// </summary>
        private const string UNLOCK_ALL_TEXT_1_LOCALIZED_KEY = "STORE_CONFIRMATION_POP_UP_UNLOCKALL";
        /// <summary>
        /// Subtitle text for unlocking all
        /// </summary>
        private const string UNLOCK_ALL_TEXT_2_LOCALIZED_KEY = "STORE_CONFIRMATION_POP_UP_UNLOCKALL2";

        /// <summary>
        /// Title text for unlocking a single character
        /// </summary>
        private const string CHARACTER_PURCHASE_TEXT_1_LOCALIZED_KEY = "STORE_CONFIRMATION_POP_UP_SINGLE";
        /// <summary>
        /// Subtitle text for unlocking a single character
        /// </summary>
        private const string CHARACTER_PURCHASE_TEXT_2_LOCALIZED_KEY = "STORE_CONFIRMATION_POP_UP_SINGLE2";

        /// <summary>
        /// Key between locedd text and unnlocked character.
        /// </summary>
        public static readonly Dictionary<eCharacterName, string> LOCALIZED_CHARACTER_NAME_KEYS = new Dictionary<eCharacterName, string>()
        {
            { eCharacterName.BAT_GIRL, "BG_SUPER_NAME" },
            { eCharacterName.BUMBLEBEE, "BB_SUPER_NAME" },
            { eCharacterName.GREEN_LANTERN, "GL_SUPER_NAME" },
            { eCharacterName.SUPER_GIRL, "SG_SUPER_NAME" },
            { eCharacterName.WONDER_WOMAN, "WW_SUPER_NAME" },
            { eCharacterName.ZATANNA, "ZT_SUPER_NAME" }
        };

        #endregion

        #region Private Inspector

        /// <summary>
        /// Context used to transition between the different states.
        /// </summary>
        [SerializeField]
        private MainMenuContext m_MainMenuContext = null;

        /// <summary>
        /// Reference to the main menu TV controller.
        /// </summary>
        [SerializeField]
        private MainMenuTVController m_MainMenuTVController = null;

        /// <summary>
        /// Reference to the collection navigation menu.
        /// </summary>
        [SerializeField]
        private CollectionMenuMover m_CollectionMenuMover = null;

        /// <summary>
        /// Reference to the character placement controller.
        /// </summary>
        [SerializeField]
        private CharacterPlacement m_CharacterPlacement = null;

        /// <summary>
        /// Controllers for the different character rooms.
        /// </summary>
        [SerializeField]
        private List<CharacterRoomController> m_RoomControllers = new List<CharacterRoomController>();

        /// <summary>
        /// Animation curve for the clipping animation.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_ClipCurve;

        /// <summary>
        /// Animation curve for the fading animation.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_FadeCurve;

        /// <summary>
        /// Animation curve for the shaing animation.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_ShakeCurve;

        /// <summary>
        /// Reference to the mainmenu crate drop state.
        /// </summary>
        [SerializeField]
        private MainMenuCrateDropState m_CrateDropState = null;

        /// <summary>
        /// Reference to the main menu scroller.
        /// </summary>
        [SerializeField]
        private MainMenuScroller m_MainMenuScroller = null;

        #endregion

        #region Private Members

        /// <summary>
        /// List of the characters currently being animated.
        /// </summary>
        private List<eCharacterName> m_charactersToUnlock = new List<eCharacterName>();

        /// <summary>
        /// Timer thicking for the animation duration.
        /// </summary>
        private Timer m_AnimationTimer = new Timer(SEQUENCE_DURATION, false);

        /// <summary>
        /// Boolean telling us if we are currently showing the popups.
        /// </summary>
        private bool m_IsShowingPurchasePopup = false;

        #endregion

        #region Public Properties

        /// <summary>
        /// Boolean telling us if a character is being purchased
        /// </summary>
        public static bool PurchaseWhileSceneActive
        {
            // This is set from outside to request the reveal the next time
            // TriggerCharacterUnlocking runs. It is static, so it survives scene reloads.
            get;
            set;
        }

        /// <summary>
        /// Boolean telling us if we are purchasing unlock all.
        /// </summary>
        public static bool PurchasedUnlockAllWhileSceneActive
        {
            get;
            set;
        }

        #endregion

        #region Unity Methods

        /// <summary>
        /// Updates the animating state.
        /// </summary>
        private void Update()
        {
            // The reveal only advances while the confirmation popup is closed, so the timer stays
            // frozen until the player dismisses it.
            if (m_charactersToUnlock != null && m_charactersToUnlock.Count > 0 && !m_IsShowingPurchasePopup)
            {
                m_AnimationTimer.Update();

                for (int i = 0; i < m_charactersToUnlock.Count; ++i)
                {
                    // Each character's reveal starts SEQUENCE_DELAY later than the one before and
                    // takes SINGLE_CHARACTER_DURATION, so with a 3 second timer and a 0.2 second
                    // stagger the sixth character (index 5) starts at 1.0s and reaches ratio 1 at
                    // 3.0s, just as the sequence ends. Max clamps the early, not-yet-started
                    // characters to ratio 0.
                    var ratio = Mathf.Max(0, m_AnimationTimer.TimeSpent - i * SEQUENCE_DELAY) / SINGLE_CHARACTER_DURATION;
                    // The shake uses the shared sequence ratio so every character shakes together,
                    // while clip and fade use the staggered per-character ratio.
                    m_CharacterPlacement.UpdateInitialCharacterReveal(m_charactersToUnlock[i], m_ShakeCurve.Evaluate(m_AnimationTimer.Ratio), m_ClipCurve.Evaluate(ratio), m_FadeCurve.Evaluate(ratio));
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the character unlocking process.
        /// </summary>
        /// <returns>If it will trigger or not.</returns>
        public bool TriggerCharacterUnlocking()
        {
            // This is entered twice per purchase: the first call opens the popup, and the second
            // call, made once the popup is dismissed, lets the reveal run. It returns true for
            // both calls so the caller does not continue with its normal flow.
            if (PurchaseWhileSceneActive || m_IsShowingPurchasePopup)
            {
                if (!m_IsShowingPurchasePopup)
                {
                    // The sequence is initialized before the popup so the character list is
                    // already filled when the popup text reads the first entry.
                    InitializeSequence();

                    m_IsShowingPurchasePopup = true;

                    ShowPurchaseSucceededPopup();

                    // Both purchase flags are cleared only after the popup has read
                    // PurchasedUnlockAllWhileSceneActive to choose its text.
                    PurchaseWhileSceneActive = false;
                    PurchasedUnlockAllWhileSceneActive = false;
                }
                else
                {
                    // Clearing this flag is what lets Update start ticking the timer.
                    m_IsShowingPurchasePopup = false;
                    m_MainMenuTVController.InitializeNewComicVisual();

                    // The particles use the same list that the reveal animates, so it must not be
                    // cleared before this point.
                    m_CharacterPlacement.StartParticlesForNewCharacters(m_RoomControllers, m_charactersToUnlock);
                }

                return true;
            }

            return false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the controller in the sequence mode and places the characters.
        /// </summary>
        private void InitializeSequence()
        {
            foreach (CharacterRoomController characterController in m_RoomControllers)
            {
                characterController.HideStateBubble();
            }

            m_CollectionMenuMover.Hide(true, eMainMenuStateId.MAINMENU_COMIC_CHARACTER_REVEAL_STATE);
            m_MainMenuScroller.SnapToCenter();
            m_MainMenuScroller.SetClampedSlicesActive(true);

            m_MainMenuTVController.PlayTurnOffTransition(true);
            // Touches stay off for the whole sequence and are turned back on only in
            // OnBatgirlAnouncementFinished.
            TouchManager.Instance.IsHandlingTouches = false;

            // When the timer finishes, the crate drop starts, which chains on to OnSequenceDone
            // and then to the announcement.
            m_AnimationTimer.m_OnDone = StartCrateDrop;
            m_AnimationTimer.Start();

            ((MainMenuCrateDropState)m_MainMenuContext.GetState((string)eMainMenuStateId.MAINMENU_CRATE_DROP_STATE)).HasJustPurchasedCharacter = true;

            // A copy of the newly unlocked characters is taken, so later changes in the pack
            // manager do not alter this sequence. It is cleared at the end in OnSequenceDone.
            m_charactersToUnlock = CharacterPackManager.Instance.NewlyUnlockedCharacters.ToList();

            m_CharacterPlacement.PlaceCharacters();
            m_CharacterPlacement.PlayInitialRevealForNewCharacters(m_RoomControllers);
        }

        /// <summary>
        /// Shows the purchase succeeded popup.
        /// </summary>
        private void ShowPurchaseSucceededPopup()
        {
            DialogBuilder dialogBuilder = new DialogBuilder();
            dialogBuilder.FlowAction = GO_TO_PURCHASE_POPUP_ACTION;
            dialogBuilder.IsLocalized = true;

            // The flag is read here, before TriggerCharacterUnlocking resets it.
            bool unlockedAll = PurchasedUnlockAllWhileSceneActive;
            if (unlockedAll)
            {
                dialogBuilder.TitleText = LocalizationManager.Instance.GetLocalizedString(UNLOCK_ALL_TEXT_1_LOCALIZED_KEY);
                dialogBuilder.MessageText = LocalizationManager.Instance.GetLocalizedString(UNLOCK_ALL_TEXT_2_LOCALIZED_KEY);
            }
            else
            {
                // The single-character text uses the first newly unlocked character. It throws if
                // the list is empty or if that character has no entry in
                // LOCALIZED_CHARACTER_NAME_KEYS.
                dialogBuilder.TitleText = string.Format(LocalizationManager.Instance.GetLocalizedString(CHARACTER_PURCHASE_TEXT_1_LOCALIZED_KEY), LocalizationManager.Instance.GetLocalizedString(LOCALIZED_CHARACTER_NAME_KEYS[m_charactersToUnlock[0]]));
                dialogBuilder.MessageText = string.Format(LocalizationManager.Instance.GetLocalizedString(CHARACTER_PURCHASE_TEXT_2_LOCALIZED_KEY), LocalizationManager.Instance.GetLocalizedString(LOCALIZED_CHARACTER_NAME_KEYS[m_charactersToUnlock[0]]));
            }

            dialogBuilder.ShowDialog();
        }

        /// <summary>
        /// Starts the crate drop after main menu becomes active.
        /// </summary>
        private void StartCrateDrop()
        {
            TouchManager.Instance.IsHandlingTouches = false;

            m_CrateDropState.OnStateDone = OnSequenceDone;
            m_MainMenuContext.SetCurrentState((string)eMainMenuStateId.MAINMENU_CRATE_DROP_STATE);
        }

        /// <summary>
        /// Function called when the sequence state is done.
        /// </summary>
        private void OnSequenceDone()
        {
            m_MainMenuScroller.SetClampedSlicesActive(false);
            TouchManager.Instance.IsHandlingTouches = false;
            // The callback is unhooked so that a later crate drop not started by a purchase does
            // not rerun this sequence end.
            m_CrateDropState.OnStateDone = null;

            // The first character and the count are read before the list is cleared below. An
            // empty list would throw here.
            AnouncementTriggering.Instance.OnCharacterUnlockingSequenceDone(
                m_charactersToUnlock.Count,
                m_charactersToUnlock[0],
                OnBatgirlAnouncementFinished);

            m_charactersToUnlock.Clear();
        }

        /// <summary>
        /// This function is called when the batgirl annoucnement is finished after purchasing characters.
        /// </summary>
        private void OnBatgirlAnouncementFinished()
        {
            // This is the only place in the sequence where touches are turned back on.
            TouchManager.Instance.IsHandlingTouches = true;

            m_MainMenuTVController.PlayTurnOnTransition(false);
            m_MainMenuContext.SetCurrentState((string)eMainMenuStateId.MAINMENU_INTERACTIVE_STATE);
        }

        #endregion
    }
}
