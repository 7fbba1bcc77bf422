using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TelraTia.LandanoAnimations;
using UnityEngine.Playables;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;
using DG.Tweening;

namespace Landano.CYLAVEL.MainMenu
{
    public class CrateVisual : MonoBehaviour
    {
        private const string INSUFFICIENT_STARS_TAPPED = "INSUFFICIENT_STARS_TAPPED";
        private const string CRATE_DROPPED_SFX = "CRATE_DROPPED";
        private const float SHAKE_INTENSITY = 10;
        private const int SHAKE_VIBRATO = 30;
        private const float SHAKE_DURATION = 0.4f;
        private const float COLOUR_LERP_DURATION_RATIO = 0.25f;
        private const float STAR_COUNT_OFFSET_PER_CHAR = 10;
        private const float STAR_COUNT_LOCAL_START_POSITION = -40;
        private const float CAMERA_SHAKE_INTENSITY = 12;

        private const string IDLE_ANIM_NAME = "Idle";
        private const string PULSE_ANIM_NAME = "Hint";
        private const string OPEN_ANIM_NAME = "Open";
        private const string LANDING_ANIM_NAME = "Landing";

        private static readonly List<string> FALLING_ANIM_NAMES = new List<string> { "Falling", "in", "In" };

        [SerializeField] private UIButton m_OpenButton;
        [SerializeField] private LandanoAnimator m_CrateAnimation;
        [SerializeField] private UIPanel m_StateBubbleParent;
        [SerializeField] private GameObject m_CheckMark;
        [SerializeField] private BoundedText m_StarCount;
        [SerializeField] private LandanoSprite m_StateBubbleBackground;
        [Space]
        [SerializeField] private PlayableDirector m_OpenCrateTimeline;
        [SerializeField] private PlayableDirector m_DropCrateTimeline;
        [SerializeField] private Transform m_StarIcon;

        private eCrateVisualState m_CurrentCrateVisualState = eCrateVisualState.HIDDEN;
        private eCharacterName m_Character;
        public UIButton OpenButton { get { return m_OpenButton; } }
        private bool m_IsOnboarding;

        private System.Action m_OnCrateOpened;
        private bool m_HasOpenedCrate;
        private Vector3? m_StateBubbleParentLocalPosition;

        private System.Action m_OnCrateOpenAnimationComplete;
        private System.Action m_OnCrateDropAnimationComplete;

        private Hashtable m_ClampParameters = new Hashtable
        {
            { LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.ClampForever }
        };

        private Hashtable m_QueueLoopParameters = new Hashtable
        {
            { LandanoAnimator.eAnimationParameters.QUEUE, true },
            { LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop }
        };

        public Vector3 SteeredTarget { get { return m_StarIcon.position; } }
        public bool IsHidden { get; set; }

        public eCrateVisualState CurrentCrateState { get { return m_CurrentCrateVisualState; } }

        public enum eCrateVisualState
        {
            HIDDEN,
            IDLE_DISABLED,
            IDLE_PURCHASEABLE,
            IDLE_UNPURCHASEABLE,
            OPENING_CRATE,
            DROPPING_CRATE,
            CRATE_OPENED
        }

        public void Initialize(eCharacterName character, System.Action onCrateOpened)
        {
            m_Character = character;
            m_OnCrateOpened = onCrateOpened;

            MainMenuContext mainMenuContext = SceneServiceLocator.Instance.GetService<MainMenuContext>();
            if (mainMenuContext != null)
            {
                // Unsubscribing before subscribing keeps a single handler when Initialize is
                // called more than once.
                mainMenuContext.m_OnUIHiddenChanged -= OnUIHiddenChanged;
                mainMenuContext.m_OnUIHiddenChanged += OnUIHiddenChanged;
            }

            // Decide which state we need to be in
            RefreshCrateState();
        }

        /// <summary>
        /// Call this if this is the only crate we can see and we want to focus the player on it
        /// Makes it active and clickable and prevents is from rejecting taps while the UI is hidden
        /// </summary>
        public void ForceOnboarding()
        {
            m_IsOnboarding = true;
            RefreshCrateState();
        }

        public void HideStateBubble(bool immediate = true)
        {
            if (immediate)
            {
                m_StateBubbleParent.HideImmediate(false);
                m_StateBubbleParent.gameObject.SetActive(false);
            }
            else
            {
                // Deactivation is deferred to the panel's completion callback so the hide
                // animation can play out.
                m_StateBubbleParent.PanelAnimationComplete = OnStateBubbleAnimationComplete;
                m_StateBubbleParent.Hide(true, true, false);
            }
        }

        public void ShowStateBubble()
        {
            // We don't want to show the state bubble if it is currently animating the Open animation
            // i.e if we have just backgrounded the app while it was animating
            if (!m_CrateAnimation.IsPlaying(OPEN_ANIM_NAME))
            {
                // Activated before Show so the panel can animate in.
                m_StateBubbleParent.gameObject.SetActive(true);
                m_StateBubbleParent.Show(true, true, false);
            }
        }

        public void RefreshCrateState()
        {
            // Lets just remove these listeners once and for all
            // Easier than creating some state difference tracking and picking the few specific cases we need to remove them
            m_OpenButton.ButtonFiredResponse -= OnOpenButtonFired;
            m_OpenButton.ButtonFiredResponse -= OnLockedButtonFired;
            m_OpenButton.ButtonFiredResponse -= OnCantAffordButtonFired;

            // The crate keeps its state while opening, dropping, or already opened. Only idle or
            // hidden states are recalculated.
            bool canChangeState = m_CurrentCrateVisualState != eCrateVisualState.CRATE_OPENED;
            canChangeState &= m_CurrentCrateVisualState != eCrateVisualState.OPENING_CRATE;
            canChangeState &= m_CurrentCrateVisualState != eCrateVisualState.DROPPING_CRATE;

            // Onboarding overrides every hide condition: the IsHidden flag, a crate still waiting
            // to drop, and a locked character.
            if (!m_IsOnboarding && (IsHidden || RoomUpgradeLevels.HasCrateToDrop(m_Character) || !Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(m_Character)))
            {
                if (canChangeState)
                {
                    m_CurrentCrateVisualState = eCrateVisualState.HIDDEN;
                }
            }
            else
            {
                // The other ones will disable us if we aren't still opening or dropping
                bool otherCanChangeState = m_CurrentCrateVisualState != eCrateVisualState.CRATE_OPENED;
                otherCanChangeState &= m_CurrentCrateVisualState != eCrateVisualState.DROPPING_CRATE;
                otherCanChangeState &= m_CurrentCrateVisualState != eCrateVisualState.OPENING_CRATE;

                RoomUpgradeLevels upgradeLevels = RoomUpgradeLevels.Instance;
                if (m_IsOnboarding || upgradeLevels.HasUpgradesToReveal(m_Character))
                {
                    // Onboarding skips the transition guard and forces the purchasable state.
                    if (m_IsOnboarding || otherCanChangeState)
                    {
                        m_CurrentCrateVisualState = eCrateVisualState.IDLE_PURCHASEABLE;
                    }
                }
                else
                {
                    int upgradeCost = upgradeLevels.GetNextUpgradeCost(m_Character);
                    // A negative cost means there is no next upgrade. A cost of zero still shows
                    // the price sticker.
                    if (upgradeCost >= 0)
                    {
                        if (otherCanChangeState)
                        {
                            m_CurrentCrateVisualState = eCrateVisualState.IDLE_UNPURCHASEABLE;
                        }
                    }
                    else
                    {
                        // This branch assigns HIDDEN without the transition guard used elsewhere
                        // in this method.
                        m_CurrentCrateVisualState = eCrateVisualState.HIDDEN;
                    }
                }
            }
            
            // OPENING_CRATE and DROPPING_CRATE have no case. A refresh during those states leaves
            // the visuals alone, but the button handlers removed above stay removed.
            switch (m_CurrentCrateVisualState)
            {
                case eCrateVisualState.HIDDEN:
                    SetNoCrateState();
                    break;
                case eCrateVisualState.IDLE_DISABLED:
                    SetNotEnoughStarsState(SingletonComponent<RoomUpgradeLevels>.Instance.GetNextUpgradeCost(m_Character));
                    break;
                case eCrateVisualState.IDLE_PURCHASEABLE:
                    SetReadyToOpenState();
                    break;
                case eCrateVisualState.IDLE_UNPURCHASEABLE:
                    SetNotEnoughStarsState(SingletonComponent<RoomUpgradeLevels>.Instance.GetNextUpgradeCost(m_Character));
                    break;
                case eCrateVisualState.CRATE_OPENED:
                    SetNoCrateState();
                    break;
            }
        }

        public void PlayCrateOpening(double speed, System.Action onOpened)
        {
            m_CurrentCrateVisualState = eCrateVisualState.OPENING_CRATE;

            m_OnCrateOpenAnimationComplete = onOpened;

            HideStateBubble(false);

            m_OpenCrateTimeline.Play();
            // The director's playableGraph exists only after Play, so the speed is set afterwards.
            m_OpenCrateTimeline.playableGraph.GetRootPlayable(0).SetSpeed(speed);

            // Stopped first so no earlier clip keeps running under the open animation.
            m_CrateAnimation.Stop();
            m_CrateAnimation.Play(OPEN_ANIM_NAME, m_ClampParameters);
        }

        public void PlayCrateDropping(System.Action onDropped)
        {
            m_CurrentCrateVisualState = eCrateVisualState.DROPPING_CRATE;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = CRATE_DROPPED_SFX });

            // SetActiveState reactivates the bubble, so the immediate hide that follows keeps it
            // out of view until the crate lands.
            SetActiveState();

            // Don't want to intially show the bubble
            HideStateBubble(true);

            m_HasOpenedCrate = false;
            m_OnCrateDropAnimationComplete = onDropped;

            m_DropCrateTimeline.Play();
            m_DropCrateTimeline.initialTime = 0;
            // Applies the timeline's first pose immediately, before the next frame.
            m_DropCrateTimeline.Evaluate();

            // Play, added this check because on rejecting a pet, Bunny's falling was breaking coz the animation was named differently.
            for (int i = 0; i < FALLING_ANIM_NAMES.Count; i++)
            {
                if (m_CrateAnimation.GetAnimationClip(FALLING_ANIM_NAMES[i]) != null)
                {
                    m_CrateAnimation.Play(FALLING_ANIM_NAMES[i], m_ClampParameters);
                    break;
                }
            }
        }

        private void SetReadyToOpenState()
        {
            SetActiveState();

            // We won't animate or register for clicks if the app is currently backgrounded
            if (SceneServiceLocator.Instance.GetService<MainMenuContext>().UIHidden && !m_IsOnboarding)
            {
                m_CurrentCrateVisualState = eCrateVisualState.IDLE_DISABLED;
                m_CrateAnimation.Play(IDLE_ANIM_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
            }
            else
            {
                m_CurrentCrateVisualState = eCrateVisualState.IDLE_PURCHASEABLE;
                m_CrateAnimation.Play(PULSE_ANIM_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
            }

            // Subscribed in both branches. In IDLE_DISABLED, a tap is rejected by the state check
            // in OnOpenButtonFired unless the crate is onboarding.
            m_OpenButton.ButtonFiredResponse += OnOpenButtonFired;
        }

        private void SetNotEnoughStarsState(int upgradeCost)
        {
            SetActiveState();

            m_CrateAnimation.Play(IDLE_ANIM_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);

            // Add the listener for can't aford which will shake the sticker bubble and play a flash
            m_OpenButton.ButtonFiredResponse += OnCantAffordButtonFired;
        }

        private void SetActiveState()
        {
            // Make sure the open button is enabled and active
            m_OpenButton.SetEnabled(true);
            gameObject.SetActive(true);
            // But that we can see it by resetting the root of the state bubble
            m_StateBubbleParent.gameObject.SetActive(true);

            // Hide the check mark and show the cost
            m_CheckMark.SetActive(false);
            m_StarCount.gameObject.SetActive(true);

            // Assign the cost to the sticker bubble
            SetPriceStickerState(SingletonComponent<RoomUpgradeLevels>.Instance.GetNextUpgradeCost(m_Character).ToString());
        }

        private void SetNoCrateState()
        {
            gameObject.SetActive(false);
        }

        private void SetPriceStickerState(string cost)
        {
            // Update the text
            m_StarCount.UpdateText(cost);

            // Update the position and clamp
            float offsetX = STAR_COUNT_LOCAL_START_POSITION + STAR_COUNT_OFFSET_PER_CHAR * m_StarCount.CurrentText.Length;

            // Tricky dicky adjustment to the x position of our star count parent
            // Also to the hidden position diff since theres no guarentee of how many chars might be in the base text
            if (!m_StateBubbleParentLocalPosition.HasValue)
            {
                // Stores the bubble parent's parent position, which is the transform this method
                // moves.
                m_StateBubbleParentLocalPosition = m_StateBubbleParent.transform.parent.localPosition;

                // Update our hide diff
                m_StateBubbleParent.m_HiddenPositionDiff = new Vector3(m_StateBubbleParent.m_HiddenPositionDiff.x - offsetX, m_StateBubbleParent.m_HiddenPositionDiff.y, m_StateBubbleParent.m_HiddenPositionDiff.z);
            }

            Vector3 posOffset = m_StateBubbleParentLocalPosition.Value;
            posOffset.x += offsetX;
            m_StateBubbleParent.transform.parent.localPosition = posOffset;
        }

        #region Event Handling

        private void OnOpenButtonFired()
        {
            // If we are onboarding ignore the precious state change we had from the const Unlocked.
            if (m_IsOnboarding)
            {
                m_IsOnboarding = false;
            }
            else if (m_CurrentCrateVisualState != eCrateVisualState.IDLE_PURCHASEABLE)
            {
                Debudge.LogError("Tried to open crate \"" + gameObject.name + "\" when it wasn't purchasable");
                return;
            }

            // So we can't fire it two or more times
            m_OpenButton.ButtonFiredResponse -= OnOpenButtonFired;

            // Done to prevent the OnHoverOut triggering
            m_OpenButton.SetEnabled(false);

            // Mark this flag so we don't get woken up during the transition of the menu fading back in to the scene
            m_HasOpenedCrate = true;

            // Tell outside world
            m_OnCrateOpened?.Invoke();

            // Assigned after the callback, so the callback still sees the previous state.
            m_CurrentCrateVisualState = eCrateVisualState.OPENING_CRATE;
        }

        private void OnLockedButtonFired()
        {
            TelemetrySharedData.m_StoreEntryPoint = "crate";
            TelemetrySharedData.m_StoreEntryPointDetail = "_" + m_Character;
            TelemetrySharedData.m_StoreEntryTime = DateTime.Now;

            FlowManager.Instance.TriggerAction("GO_TO_STORE", null, null, LoadSceneMode.Additive);
        }

        private void OnCantAffordButtonFired()
        {
            // Shake the visuals
            m_StateBubbleParent.transform.DOKill(true);
            m_StateBubbleParent.transform.DOShakePosition(SHAKE_DURATION, SHAKE_INTENSITY * Vector2.one, SHAKE_VIBRATO).onComplete = OnCantAffordShakeDone;
            m_StateBubbleParent.transform.DOShakeRotation(SHAKE_DURATION, SHAKE_DURATION * Vector3.forward, SHAKE_VIBRATO);
            // Set the background to a Red and then lerp back to its normal color over the second half of the duration
            DOTween.To(() => { return m_StateBubbleBackground.color; }, x =>
            {
                m_StateBubbleBackground.color = x;
            }, Color.red, SHAKE_DURATION * COLOUR_LERP_DURATION_RATIO);
            DOTween.To(() => { return m_StateBubbleBackground.color; }, x =>
            {
                m_StateBubbleBackground.color = x;
            }, Color.white, SHAKE_DURATION * COLOUR_LERP_DURATION_RATIO).SetDelay(SHAKE_DURATION * (1.0f - COLOUR_LERP_DURATION_RATIO));

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = INSUFFICIENT_STARS_TAPPED });
            GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = INSUFFICIENT_STARS_TAPPED });
        }

        private void OnCantAffordShakeDone()
        {
            // Set the color back explicitly
            m_StateBubbleBackground.color = Color.white;
        }

        private void OnStateBubbleAnimationComplete(bool hidden)
        {
            // Cleared so this handler runs once per non-immediate hide.
            m_StateBubbleParent.PanelAnimationComplete = null;

            if (hidden)
            {
                m_StateBubbleParent.gameObject.SetActive(false);
            }
        }

        private void OnUIHiddenChanged(bool isHidden)
        {
            // Only the two interactive idle states are demoted to IDLE_DISABLED when the UI hides.
            bool canChangeState = m_CurrentCrateVisualState == eCrateVisualState.IDLE_PURCHASEABLE;
            canChangeState |= m_CurrentCrateVisualState == eCrateVisualState.IDLE_UNPURCHASEABLE;

            // If we are onboarding we don't care
            if (m_IsOnboarding)
                return;

            // Refresh our state if the UI is shown again while we are disabled
            if (!isHidden && m_CurrentCrateVisualState == eCrateVisualState.IDLE_DISABLED)
            {
                RefreshCrateState();
            }
            // Disable us and play the idle animation if the UI is hidden while we are idle
            else if (isHidden && canChangeState)
            {
                m_CurrentCrateVisualState = eCrateVisualState.IDLE_DISABLED;
                m_CrateAnimation.Play(IDLE_ANIM_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
            }
        }

        public void OnCrateOpenAnimationComplete()
        {
            // CRATE_OPENED makes later refreshes hide the crate.
            m_CurrentCrateVisualState = eCrateVisualState.CRATE_OPENED;
            m_HasOpenedCrate = true;

            DCUtilities.FireCallback(ref m_OnCrateOpenAnimationComplete);
        }

        public void OnCrateLanded()
        {
            m_CrateAnimation.Stop();
            m_CrateAnimation.Play(LANDING_ANIM_NAME);
            // Queued behind the landing clip and looped, so idle starts once landing ends.
            m_CrateAnimation.Play(IDLE_ANIM_NAME, m_QueueLoopParameters);
        }

        public void OnCrateDropAnimationComplete()
        {
            // A refresh never moves out of DROPPING_CRATE, so the state is dropped to
            // IDLE_DISABLED first to let RefreshCrateState pick the real idle state.
            m_CurrentCrateVisualState = eCrateVisualState.IDLE_DISABLED;
            RefreshCrateState(); // To detect the correct state.
            ShowStateBubble();

            DCUtilities.FireCallback(ref m_OnCrateDropAnimationComplete);
        }

        public void ShakeCamera(float duration)
        {
            CameraShakeController cameraShakeController = SceneServiceLocator.Instance.GetService<CameraShakeController>();
            cameraShakeController.Shake(CAMERA_SHAKE_INTENSITY, duration, false, true, RepositionToResizeCam.eAxis.X_AND_Y);
        }

        #endregion
    }
}
