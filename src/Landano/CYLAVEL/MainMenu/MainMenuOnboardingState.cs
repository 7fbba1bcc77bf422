/*
 * Runs the first-launch onboarding on the main menu, or skips it once the saved
 * HasSeenStartGameAnnouncement flag is set. For a new player, Awake and Start park the scroller at
 * the far left and hide locked characters, crates and the TV; OnBegin then subscribes to
 * announcement events and starts the game-start announcement. The sequence event drives a
 * rightward scroll over the announcement's duration, the age-bracket line opens the age view, and
 * the final line recenters the scroller and waits for the play button. Tapping it advances the
 * script and marks onboarding complete. Returning players get a reminder voice line on the first
 * visit per launch only and go straight to the crate drop state.
 */
using Bitscape;
using Landano.CYLAVEL.AnouncementSystem;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MicroGames;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;


namespace Landano.CYLAVEL.MainMenu
{
    /// <summary>
    /// Main menu onboarding state.
    /// </summary>
    public class MainMenuOnboardingState : MainMenuState
    {
        /// <summary>
        /// Static, so it keeps its value across scene reloads for the whole run; it is cleared
        /// after the first OnBegin, which limits the reminder line to once per launch.
        /// </summary>
        private static bool m_IsFromLaunch = true;

        private const string VO_LAUNCH_REMINDER = "VO_LAUNCH_REMINDER";
        private const string FINAL_SCRIPT_LINE = "VO_BG_START4_ALT";
        private const string AGE_BRACKET_SCRIPT_LINE = "VO_BG_START_AGE";
        /// <summary>
        /// Added to the scroller's initial snap position to get the centre used when onboarding
        /// ends.
        /// </summary>
        private const float ONBOARDING_SCROLLER_CENTER_OFFSET = 120f;
        /// <summary>
        /// The local-space x that the game-start pan ends on; SCROLLER_LEFT_SCROLL_TO_POSITION is
        /// where the onboarding view starts.
        /// </summary>
        private const float SCROLLER_RIGHT_SCROLL_TO_POSITION = 875f;
        private const float SCROLLER_LEFT_SCROLL_TO_POSITION = -640f;
        private const float SCROLLER_CENTER_LERP_DURATION = 0.4f;
        private const Ease SCROLLER_INTRO_EASE_TYPE = Ease.Linear;
        private const Ease SCROLLER_INTRO_SNAP_BACK_EASE_TYPE = Ease.InOutBack;
        private const string GO_TO_AGE_BRACKET_FLOW_ACTION = "GO_TO_AGE_BRACKET";
        public const string ON_AGE_BRACKET_SELECTED_CALLBACK_PARAMETER_NAME = "OnAgeBracketSelectedCallback";

        [SerializeField]
        private UIButton m_PlayButton;

        [SerializeField]
        private MainMenuScroller m_MainMenuScroller;

        [SerializeField]
        private CharacterPlacement m_CharacterPlacement;

        [SerializeField]
        private CharacterRoomController[] m_CharacterRoomControllers;

        [SerializeField]
        private MainMenuTVController m_MainMenuTVController;

        /// <summary>
        /// Captured in Awake before the start position is overridden, so OnFinalScriptLineShown can
        /// recenter relative to the normal snap point.
        /// </summary>
        private float m_InitialSnapPosition;

        // Properties

        private bool HasCompletedOnboarding { get { return CYLAVELSaveDataHandler.HasSeenStartGameAnnouncement; } set { CYLAVELSaveDataHandler.HasSeenStartGameAnnouncement = value; } }

        // Methods

        protected override void Awake()
        {
            base.Awake();

            if (!HasCompletedOnboarding)
            {
				// The default snap point is read before the start is replaced with the far-left
				// position.
				m_InitialSnapPosition = m_MainMenuScroller.GetInitialSnapPosition();
                m_MainMenuScroller.SetStartCenterPosition(SCROLLER_LEFT_SCROLL_TO_POSITION);
            }
        }

        protected override void Start()
        {
            base.Start();

            if (!HasCompletedOnboarding)
            {
                m_MainMenuScroller.SetAutoCenterEnable(false);
                m_CharacterPlacement.HideLockedCharacters();
                m_MainMenuTVController.PlayTurnOffTransition(true);
                foreach (CharacterRoomController controller in m_CharacterRoomControllers)
                {
                    controller.HideCrate();
                }
            }
            else
            {
                m_CharacterPlacement.ShowLockedCharacters();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The handlers are added only in OnBegin's onboarding branch; removing them here also
            // covers an onboarding that never finished.
            GameEventDispatcher.RemoveEventHandler<AnouncementLinePlayedEvent>(HandleLineEvent);
            GameEventDispatcher.RemoveEventHandler<AnouncementSequenceEvent>(HandleEvent);
        }

        public override void OnBegin()
        {
            base.OnBegin();

            // This branch does not mark the state done; it stays current while the announcement
            // script plays.
            if (!HasCompletedOnboarding)
            {
                GameEventDispatcher.AddEventHandler<AnouncementLinePlayedEvent>(HandleLineEvent);
                GameEventDispatcher.AddEventHandler<AnouncementSequenceEvent>(HandleEvent);

                AnouncementTriggering.Instance.GameStart();
            }
            else
            { 
                if (m_IsFromLaunch)
                {
                    GameEventDispatcher.DispatchEvent(new VOAudioEvent { Key = VO_LAUNCH_REMINDER });
                }
                m_IsDone = true;
            }
            // Cleared in both branches, so even a first-launch onboarding counts as the launch
            // visit.
            m_IsFromLaunch = false;
        }

        public override string GetNextStateId()
        {
            return (string)eMainMenuStateId.MAINMENU_CRATE_DROP_STATE;
        }

        private void OnGameStartAnnouncement(float duration)
        { 
            m_MainMenuScroller.SetCallForActionActive(false);
            // Scrolls to x = 875 in local space, linearly, over the whole announcement sequence so
            // the pan ends with it.
            m_MainMenuScroller.DoEasedScroll( SCROLLER_RIGHT_SCROLL_TO_POSITION * Vector3.right,
                                                SCROLLER_INTRO_EASE_TYPE, duration, Space.Self);
        }

        private void HandleLineEvent(AnouncementLinePlayedEvent eventData)
        {
            // The age line opens the age bracket view additively and passes it the line's continue
            // action, so that view can advance the script.
            if (AgeBracketView.AgeBracketEnabled && 
                eventData.Key == AGE_BRACKET_SCRIPT_LINE)
            {
                Dictionary<string, object> viewParameters = new Dictionary<string, object>();
                viewParameters.Add(ON_AGE_BRACKET_SELECTED_CALLBACK_PARAMETER_NAME, eventData.TriggerNextLineAction);
                FlowManager.Instance.TriggerAction(GO_TO_AGE_BRACKET_FLOW_ACTION, viewParameters, null, LoadSceneMode.Additive);
            }
            else if (eventData.Key == FINAL_SCRIPT_LINE)
            {
                OnFinalScriptLineShown(eventData);
            }
        }

        private void HandleEvent(AnouncementSequenceEvent eventData)
        {
            if (AnouncementTriggering.IsGameStartKey(eventData.Key))
            {
                OnGameStartAnnouncement(eventData.TotalSequenceDuration);
            }
        }

        private void OnFinalScriptLineShown(AnouncementLinePlayedEvent eventData)
        {
            // An initial snap of 200 gives a centre of 320, which becomes both the new start
            // centre and the eased target.
            float onboardingScrollerCenterPosition = m_InitialSnapPosition + ONBOARDING_SCROLLER_CENTER_OFFSET;
            m_MainMenuScroller.SetStartCenterPosition(onboardingScrollerCenterPosition);
            m_MainMenuScroller.DoEasedScroll(new Vector3(onboardingScrollerCenterPosition, 0f, 0f),
                    SCROLLER_INTRO_SNAP_BACK_EASE_TYPE, SCROLLER_CENTER_LERP_DURATION, Space.Self);

            m_MainMenuTVController.ShowFocusAttentionTransition();

            // The lambda captures this line's event, so the tap advances this exact script line.
            m_PlayButton.ButtonFiredResponse += () => OnOnboardingComplete(eventData);
            m_PlayButton.SetActive(true);
        }

        private void OnOnboardingComplete(AnouncementLinePlayedEvent eventData)
        {
            eventData.TriggerNextLineAction();

            // The flag is saved only after the tap, so leaving before then keeps
            // HasCompletedOnboarding false.
            HasCompletedOnboarding = true;
        }

        private void OnLaunchVODone()
        {
            IsDone = true;
        }
    }
}
