/*
 * Slides a collection screen in and out by moving the GUI and main cameras between their starting
 * height and a center anchor, with one bouncing DOTween sequence per camera. Show and Hide start
 * the moves. Touches are off while a camera moves and come back on in the completion callbacks,
 * which also give the back button to this screen on open and switch the main-menu state on close.
 * While the screen is shown, a hand-ticked idle timer plays a hand animation pointing at the close
 * button. Every delayed hint step shares one DelayCall tag, so scrolling, hiding or destruction
 * cancels them together.
 */
using TelraTia.LandanoAnimations;
using TelraTia.MoreApps;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Landano.CYLAVEL.Common;
namespace Landano.CYLAVEL.MainMenu
{
    public class CollectionMenuMover : MonoBehaviour
    {
        /// <summary>
        /// The wind-up step lasts UP_ANIMATION_DURATION and the bounce lasts TRANSITION_TIME, so a
        /// full camera move takes 0.1 + 0.4 = 0.5 seconds.
        /// </summary>
        private const float UP_ANIMATION_DURATION = 0.1f;
        private const float TRANSITION_TIME = 0.4f;
        /// <summary>
        /// The local Y the camera is sent to before it bounces (negated when closing); it is a
        /// target value, not an amount added to the current height.
        /// </summary>
        private const float TRANSIYION_Y_ANIMATION_OFFSET = 19.2f;

        /// <summary>
        /// Configuration key for the idle time before the hand hint plays; if the key has no value,
        /// DEFAULT_HINT_TIMER_TIME (4 seconds) is used.
        /// </summary>
        private const string HINT_TIMER_KEY = "CollectionMenuHintTime";
        private const float DEFAULT_HINT_TIMER_TIME = 4f;
        private const string HAND_HINT_UP_ANIMATION = "Up";
        private const string HAND_HINT_DOWN_ANIMATION = "SmallTap";
        private const string HAND_HINT_DELAY_CALL_TAG = "HandHintDelayCalls";
        private const float HAND_HINT_MOVE_DURATION = 0.5f;
        private const float HAND_HINT_MOVE_DELAY = 0.2f;
        private const float HAND_HINT_END_MOVE_DELAY = 0.3f;
        /// <summary>
        /// Added to the close button's world position to get where the hand ends its move; a button
        /// at (0, 500) gives (142, 349).
        /// </summary>
        private const float HAND_HINT_VERTICAL_OFFSET = -151f;
        private const float HAND_HINT_HORIZONTAL_OFFSET = 142f;
        private const float HAND_HINT_SHRINK_DELAY = 0.7f;
        private const float HAND_HINT_SHRINK_DURATION = 0.3f;
        private const float HAND_HINT_PUNCH_TIME = 0.5f;
        private const int HAND_HINT_VIBRATO = 6;
        private readonly Vector3 HAND_HINT_PUNCH_AMOUNT = new Vector3(0.5f, 0.5f, 0.5f);

        [SerializeField] private Transform m_CenterAnchor;
        [SerializeField] private UIButton m_CloseButton;
        [SerializeField] private MainMenuContext m_MainMenuContext;
        [SerializeField] private ScrollBar m_ScrollBar;
        [SerializeField] private SimpleScroller m_Scroller;
        [SerializeField] private PulseHint m_HomeButtonHint;
        [SerializeField] private MainMenuTVController m_TVController;
        [SerializeField] private LandanoAnimator m_HandHint;

        /// <summary>
        /// The back-button handler in force before opening; it is saved when the opening finishes
        /// and put back by OnCloseButtonClicked.
        /// </summary>
        private FlowManager.BackButtonPressed m_MainMenuBackButtonCallback;
        /// <summary>
        /// The GUI camera position taken on each Show; Hide returns both cameras to its y.
        /// </summary>
        private Vector3 m_CameraInitialPosition;
        private bool m_WasFromGameOver;
        private Transform m_GuiCam;
        private Transform m_MainCam;
        /// <summary>
        /// Advances only through Update; when it runs out, PlayHandHint fires.
        /// </summary>
        private Timer m_HandHintTimer;
        private bool m_IsShown;
        /// <summary>
        /// The running transition for each camera transform, so a new transition can find and
        /// replace the old one on the same camera.
        /// </summary>
        private Dictionary<Transform, Sequence> m_Sequences = new Dictionary<Transform, Sequence>();

        private void Awake()
        {
            m_CloseButton.ButtonFiredResponse += OnCloseButtonClicked;
            m_GuiCam = CameraManager.Instance.GUICamera.transform;
            m_MainCam = CameraManager.Instance.MainCamera.transform;
            m_HandHintTimer = new Timer(ConfigurationManager.Instance.GetFloatValue(HINT_TIMER_KEY, DEFAULT_HINT_TIMER_TIME), false);
            m_HandHintTimer.m_OnDone += PlayHandHint;
            if (m_Scroller != null)
            {
                m_Scroller.OnScrollerScrolled += RefreshInactivity;
            }
            // Hiding the anchor waits one frame, and Initialize skips it if Show already ran, so a
            // Show in the same frame is not undone.
            DelayCall.ByOneFrame(Initialize);
        }

        private void Update()
        {
            if (this.m_IsShown && this.m_HandHintTimer.IsStarted)
            {
                this.m_HandHintTimer.Update();
            }
        }

        private void OnDestroy()
        {
            if (m_Scroller != null)
            {
                m_Scroller.OnScrollerScrolled -= RefreshInactivity;
            }
            m_HandHintTimer.Stop();
            DelayCall.CancelWithTag(HAND_HINT_DELAY_CALL_TAG);
            // Passing false hides the hand without starting a new idle countdown.
            HideHandHint(false);
        }

        public void Show(bool immediate = false)
        {
            if (!m_IsShown)
            {
                // Hide uses the entry time and entry point to report the time spent in the screen
                // and how it was reached.
                TelemetrySharedData.m_CollectionScreenEntryTime = DateTime.Now;
                m_HomeButtonHint.ForceLoop(false);
                m_HomeButtonHint.TurnOff();
                m_IsShown = true;
                // Read before any camera moves, since Hide returns the cameras to this height.
                m_CameraInitialPosition = CameraManager.Instance.GUICamera.transform.position;
                ToggleSceneVisuals(true);
                if (immediate)
                {
                    MoreAppsManager.Instance.HideMoreAppsButtonImmediately(true);
                    // Both cameras get the GUI camera's x and z with the anchor's y; no tween
                    // runs, so touches are never switched off on this path.
                    Vector3 position = CameraManager.Instance.GUICamera.transform.position;
                    position.y = m_CenterAnchor.position.y;
                    CameraManager.Instance.GUICamera.transform.position = position;
                    CameraManager.Instance.MainCamera.transform.position = position;
                    // On this path the scroll bar's idle state is left as it is and the hint timer
                    // is not started.
                    OnOpeningSequenceDone(false);
                }
                else
                {
                    m_HandHintTimer.Start();
                    m_TVController.PlayTurnOffTransition(false);
                    MoreAppsManager.Instance.HideMoreAppsButton();
                    // Touches stay off until the main camera's sequence calls
                    // OnOpeningSequenceDone; only that camera carries the callback because both
                    // sequences have the same length.
                    SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;
                    PlayTransitionAnimOnTransform(m_GuiCam, null);
                    PlayTransitionAnimOnTransform(m_MainCam, () => OnOpeningSequenceDone(true));
                    TelemetrySharedData.m_CollectionEntryPoint = "mainMenu";
                }
            }
        }

        public void Hide(bool immediate = false, eMainMenuStateId stateToGo = null)
        {
            // Telemetry is sent and reset on every call, shown or not; the time is whole seconds
            // since Show, truncated, so 12.9 s is sent as 12.
            string entryPoint = TelemetrySharedData.m_CollectionEntryPoint;
            string inCollectionTime = ((int)(DateTime.Now - TelemetrySharedData.m_CollectionScreenEntryTime).TotalSeconds).ToString();
            string numberOfComicFlipped = TelemetrySharedData.m_TimesComicsPressed.ToString();
            global::Telemetry.CloseCollectionScreen(entryPoint, inCollectionTime, numberOfComicFlipped);
            TelemetrySharedData.ResetCollectionScreenTelemetrySharedData();
            if (stateToGo == null)
            {
                stateToGo = eMainMenuStateId.MAINMENU_CRATE_DROP_STATE;
            }
            if (m_IsShown)
            {
                m_IsShown = false;
                // Touches stay off until OnClosingSequenceDone runs, which happens at once when
                // immediate or otherwise after the main camera's reversed sequence.
                SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;
                if (immediate)
                {
                    Vector3 position = CameraManager.Instance.GUICamera.transform.position;
                    position.y = m_CameraInitialPosition.y;
                    CameraManager.Instance.GUICamera.transform.position = position;
                    CameraManager.Instance.MainCamera.transform.position = position;
                    OnClosingSequenceDone(stateToGo);
                }
                else
                {

                    PlayTransitionAnimOnTransform(m_GuiCam, null, true);
                    PlayTransitionAnimOnTransform(m_MainCam, () => OnClosingSequenceDone(stateToGo), true);
                }
                // Stops the countdown and cancels any tagged hint steps so none fire after
                // closing.
                m_HandHintTimer.Stop();
                DelayCall.CancelWithTag(HAND_HINT_DELAY_CALL_TAG);
                HideHandHint(false);
            }
            else
            {
                // If the screen is already hidden, the cameras do not move; the code only switches
                // state and turns the visuals off.
                OnClosingSequenceDone(stateToGo);
            }
        }

        /// <summary>
        /// The hand starts at the main camera's x and y, keeping its own z, and punches its scale.
        /// After 0.7 s it moves for 0.5 s to beside the close button. FinishHandHintMove is
        /// scheduled at 0.7 + 0.5 = 1.2 s, when the move ends.
        /// </summary>
        private void PlayHandHint()
        {
            m_HandHint.gameObject.SetActive(true);
            // The scale is reset because the previous run ended by shrinking the hand to zero.
            m_HandHint.transform.localScale = new Vector3(1f, 1f, 1f);
            Vector3 position = CameraManager.Instance.MainCamera.transform.position;
            position.z = m_HandHint.transform.position.z;
            m_HandHint.transform.position = position;
            Vector3 endValue = m_CloseButton.transform.position;
            endValue.z = m_HandHint.transform.position.z;
            endValue.y += HAND_HINT_VERTICAL_OFFSET;
            endValue.x += HAND_HINT_HORIZONTAL_OFFSET;
            Hashtable hashtable = new Hashtable();
            hashtable.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once);
            m_HandHint.Play(HAND_HINT_UP_ANIMATION, hashtable);
            m_HandHint.transform.DOPunchScale(HAND_HINT_PUNCH_AMOUNT, HAND_HINT_PUNCH_TIME, HAND_HINT_VIBRATO, 1f);
            m_HandHint.transform.DOMove(endValue, HAND_HINT_MOVE_DURATION, false).SetEase(Ease.OutExpo).SetDelay(HAND_HINT_SHRINK_DELAY);
            DelayCall.BySeconds(HAND_HINT_MOVE_DURATION + HAND_HINT_SHRINK_DELAY, FinishHandHintMove, HAND_HINT_DELAY_CALL_TAG);
        }

        /// <summary>
        /// Plays the tap, waits 0.7 s and shrinks the hand to zero over 0.3 s. At 0.7 + 0.3 = 1.0 s
        /// it hides the hand and restarts the countdown, so hints repeat while the player stays
        /// idle.
        /// </summary>
        private void FinishHandHintMove()
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once);
            m_HandHint.Play(HAND_HINT_DOWN_ANIMATION, hashtable);
            m_HandHint.transform.DOScale(new Vector3(0f, 0f, 0f), HAND_HINT_SHRINK_DURATION).SetEase(Ease.InExpo).SetDelay(HAND_HINT_SHRINK_DELAY);
            DelayCall.BySeconds(HAND_HINT_SHRINK_DELAY + HAND_HINT_SHRINK_DURATION, delegate
            {
                HideHandHint(true);
            }, HAND_HINT_DELAY_CALL_TAG);
        }

        private void HideHandHint(bool restartTimer = true)
        {
            m_HandHint.gameObject.SetActive(false);
            if (restartTimer)
            {
                m_HandHintTimer.Start();
            }
        }

        private void Initialize()
        {
            if (!m_IsShown)
            {
                ToggleSceneVisuals(false);
            }
        }

        /// <summary>
        /// The camera goes to local Y ±19.2 in 0.1 s, then bounces to a world height in 0.4 s. That
        /// height is the center anchor when opening and the saved initial height when closing.
        /// </summary>
        private void PlayTransitionAnimOnTransform(Transform target, TweenCallback callback = null, bool reverseSequence = false)
        {
            if (m_Sequences.ContainsKey(target))
            {
                // Kill(true) completes the earlier sequence first, so the camera jumps to that
                // sequence's end and its completion callback runs before the new sequence starts.
                m_Sequences[target].Kill(true);
            }
            Sequence sequence = DOTween.Sequence();
            m_Sequences[target] = sequence;
            sequence.Append(target.DOLocalMoveY((reverseSequence ? -1f : 1) * TRANSIYION_Y_ANIMATION_OFFSET, UP_ANIMATION_DURATION, false).SetEase(Ease.InCirc));
            sequence.Append(target.DOMoveY(reverseSequence ? m_CameraInitialPosition.y : m_CenterAnchor.position.y, TRANSITION_TIME, false).SetEase(Ease.OutBounce));

            if (callback != null)
            {
                sequence.OnComplete(callback);
            }
            sequence.Play();
        }

        private void OnOpeningSequenceDone(bool showScrollBar)
        {
            SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;
            // From here the back button closes this screen; the main menu's handler is kept for
            // OnCloseButtonClicked to put back.
            m_MainMenuBackButtonCallback = SingletonComponent<FlowManager>.Instance.OnBackButtonPressed;
            SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = OnCloseButtonClicked;
            if (showScrollBar)
            {
                m_ScrollBar.ResetIdle();
            }
        }

        private void OnClosingSequenceDone(eMainMenuStateId stateToGo)
        {
            SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;
            m_MainMenuContext.SetCurrentState(stateToGo);
            ToggleSceneVisuals(false);
        }

        private void OnCloseButtonClicked()
        {
            // The close button and the back button both end here, so either one gives the back
            // button back to the main menu before hiding.
            SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = m_MainMenuBackButtonCallback;
            Hide();
        }

        private void ToggleSceneVisuals(bool isOn)
        {
            m_CenterAnchor.gameObject.SetActive(isOn);
        }

        /// <summary>
        /// Runs on every scroll: hides any visible hand, restarts the idle countdown, cancels
        /// pending hint steps and resets the home button hint's own idle state.
        /// </summary>
        private void RefreshInactivity()
        {
            HideHandHint(true);
            DelayCall.CancelWithTag(HAND_HINT_DELAY_CALL_TAG);
            m_HomeButtonHint.RefreshInactivity();
        }
    }
}
