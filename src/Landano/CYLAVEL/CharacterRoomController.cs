/*
 * Runs one character's room in the main menu: its crate, its room upgrades and the sequence that
 * spends stars to reveal the next upgrade. Tapping the crate scrolls and zooms to it, then flies
 * steered star particles into it while the HUD star total counts down; when the last particle
 * lands, StartRevealSequence picks a revealer for the upgrade type. The crate opening animation
 * then starts the timeline, and each Update reads the timeline-driven ratio fields to move the
 * camera, the particles and the reveal mask. OnParticlesReachedTopAnchor and
 * OnRevealSequenceComplete are public and called from outside; completion either starts
 * first-outfit onboarding or hands a revealed sticker to the announcement flow, which then waits
 * for that sticker's release or the outfit swap before moving on.
 */
using UnityEngine;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using DG.Tweening.Core;
using DG.Tweening;
using TelraTia.MoreApps;
using Landano.CYLAVEL.AnouncementSystem;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL
{
    public class CharacterRoomController : ViewComponent
    {
        #region Constants
        /// <summary>
        /// Camera scale for crate zooms and the upper limit for reveal zoom; common-room reveals
        /// may clamp lower.
        /// </summary>
        private const float ZOOM_SCALE = 1.4f;
        // Error Messages
        private const string NO_RENDERER_ERROR_MESSAGE = "No Upgrade renderer to reveal. This should NOT happen!";

        /// <summary>
        /// Peak lift of the arc path: sin(ratio * PI) is 0 at both ends and 1 at ratio 0.5, so the
        /// particles rise 150 units above the straight line at the midpoint.
        /// </summary>
        private const float PARTICLE_ARC_HEIGHT = 150f;
        /// <summary>
        /// Starting sway of the snake path, scaled by (1 - eased ratio) so it narrows to zero at
        /// the top anchor.
        /// </summary>
        private const float PARTICLE_SNAKE_WIDTH = 100f;
        private const float STEERED_STARS_DURATION = 0.6f;
        /// <summary>
        /// Applied to both the crate opening and the reveal timeline's root playable, so the two
        /// run at the same rate.
        /// </summary>
        private const double TIMELINE_SPEED = 1.3;

        /// <summary>
        /// Extra emission per unit of revealer width: at width 400 the peak rate is start * (1 +
        /// 400 * 0.0025), which is twice the start rate.
        /// </summary>
        private const float PARTICLE_EMISSION_TO_SHAPE_WIDTH_MULTIPLIER = 0.0025f;

        /// <summary>
        /// Length of each shake; UpdateCameraShake is called every frame of the sweep phase, so
        /// short shakes chain together.
        /// </summary>
        private const float BURST_CAMERA_SHAKE_DURATION = 0.1f;

        /// <summary>
        /// Announcement key that switches the flow to the interactive first-outfit step in
        /// OnAnnouncementLineShown.
        /// </summary>
        private const string VO_FIRST_OUTFIT_LINE = "VO_BG_FIRST_OUTFIT";

        private const string STARS_TO_CRATE_SFX = "STARS_TO_CRATE";
        private const string CRATE_OPEN_SFX = "CRATE_OPEN";
        #endregion

        #region Unity Inspector Variables
        [SerializeField]
        private MicroGames.eCharacterName m_Character;
        [SerializeField]
        private MainMenu.CrateVisual m_Crate;
        [SerializeField]
        private MainMenu.CharacterAnimation m_CharacterAnimation;
        [SerializeField]
        private UIButton m_BuyButton;

        /// <summary>
        /// Entry 0 is the basic drapes, shown only while the character is locked; entry i from 1
        /// upward maps to room upgrade level i - 1.
        /// </summary>
        [SerializeField]
        private MainMenu.UpgradeRevealer[] m_RoomUpgrades; // Know your renderers!
        /// <summary>
        /// Optional, so it is null-checked in UpdateRoomUpgrades; it is the revealer used for
        /// COMMON_ROOM upgrades.
        /// </summary>
        [SerializeField]
        private MainMenu.UpgradeRevealer m_CommonRoomUpgrade = null;

        /// <summary>
        /// While this is not playing, UpdateReveal does nothing.
        /// </summary>
        [SerializeField]
        private UnityEngine.Playables.PlayableDirector m_UpgradeRevealTimeline;

        /// <summary>
        /// Travels from the crate to the revealer and sweeps down it; its parent is moved to the
        /// crate at reveal start and is the origin of both path shapes.
        /// </summary>
        [SerializeField]
        private ParticleSystem m_UpgradeRevealParticles;
        /// <summary>
        /// Not played; it emits by hand at each burst position, with a count taken from its first
        /// burst in Awake.
        /// </summary>
        [SerializeField]
        private ParticleSystem m_BurstParticles;
        /// <summary>
        /// Played at the revealer's zoom position for costume and sticker reveals only.
        /// </summary>
        [SerializeField]
        private ParticleSystem m_ExtraParticles;
        /// <summary>
        /// The fields below are read by UpdateReveal every frame; each phase there runs only while
        /// its ratio is within its range, so pushing a ratio past 1 ends that phase.
        /// </summary>
        [Header("Timeline Driven")]
        [SerializeField]
        private float m_RoomUpgradeRevealFadeRatio;
        /// <summary>
        /// The widening phase runs only while this is below 1.
        /// </summary>
        [SerializeField]
        private float m_ParticleShapeRatio;
        /// <summary>
        /// The path phase runs while this is at most 1; the top-to-bottom sweep can only start once
        /// it reaches 1.
        /// </summary>
        [SerializeField]
        private float m_ParticleFollowRatio;
        /// <summary>
        /// 0 frames the crate at the starting zoom, 1 frames the revealer's zoom position at
        /// m_MaxZoom.
        /// </summary>
        [SerializeField]
        private float m_CameraFollowRatio;
        /// <summary>
        /// 0 puts the particles at the revealer's top anchor, 1 at its bottom anchor.
        /// </summary>
        [SerializeField]
        private float m_ParticleRevealRatio;
        /// <summary>
        /// Zero or below turns the shake off.
        /// </summary>
        [SerializeField]
        private float m_CameraShakeIntensity;
        [SerializeField]
        private RepositionToResizeCam.eAxis m_CameraShakeAxis;
        #endregion

        #region Private and Protected Variables

        //DATA
        private Timer m_SteeredTimer = new Timer(STEERED_STARS_DURATION, false);
        /// <summary>
        /// Raised by nothing in this class; subscribers are only stored.
        /// </summary>
        private System.Action m_OnUpgradeRevealSequenceComplete;
        /// <summary>
        /// Handed to the crate drop and then cleared in StartCrateDrop, so each subscription is
        /// used up by the next drop.
        /// </summary>
        private System.Action m_OnCrateRevealSequenceComplete;
        /// <summary>
        /// First burst position not yet fired; positions are consumed in list order and never
        /// revisited during one reveal.
        /// </summary>
        private int m_CurrentBurstIndex;
        /// <summary>
        /// Given by the revealer in this object's local space, which is why UpdateBurstParticles
        /// compares against the particle's local y.
        /// </summary>
        private List<Vector3> m_CurrentBurstLocalPositions;
        private int m_NumBurstParticles;
        /// <summary>
        /// Announcement keys that make the flow wait for the revealed sticker to be released before
        /// the next line.
        /// </summary>
        private readonly static List<string> STICKER_LINES = new List<string>() { "VO_BG_FIRST_STICKER01", "VO_BG_STICKER01", "VO_BG_STICKER02" };

        private int m_StartingStarCount;
        private int m_EndingStarCount;
        /// <summary>
        /// Steered stars still to emit; it shrinks as the timer progresses until all stars for the
        /// upgrade cost are out.
        /// </summary>
        private int m_StarsToEmit;

        /// <summary>
        /// The four services below are resolved in OnViewLoaded and cleared in OnViewClosed.
        /// </summary>
        private MainMenu.RoomUpgradeLevels m_UpgradeLevels;
        private CameraShakeController m_CameraShake;
        private CameraZoomController m_CameraZoom;
        private MainMenu.MainMenuScroller m_MainMenuScroller;
        /// <summary>
        /// This and m_SteeredStars are fetched in SteerStars and cleared once the last particle
        /// lands.
        /// </summary>
        private StarCounter m_StarCounter;
        private SteeredParticles m_SteeredStars;
        /// <summary>
        /// Captured before UpdateReveal starts overwriting rateOverTime, so each reveal widens from
        /// the authored rate.
        /// </summary>
        private float m_ParticleStartEmission;

        /// <summary>
        /// Camera follow lerps scale from m_StartingZoom to m_MaxZoom.
        /// </summary>
        private float m_StartingZoom;
        private float m_MaxZoom;


        /// <summary>
        /// Set only for sticker reveals and cleared when that sticker reports a release in
        /// OnNotify.
        /// </summary>
        private MainMenu.Sticker m_StickerToReveal = null;
        // this is how we progress to the next part of the flow
        private System.Action m_FinishAnnouncement;

        /// <summary>
        /// Fired and cleared by OnPositionAndZoomReached.
        /// </summary>
        private System.Action m_OnScrollDone;

        /// <summary>
        /// When set, the camera is already on the crate, so a tap steers stars at once instead of
        /// scrolling again.
        /// </summary>
        private bool m_IsOnboardingFirstCrate;
        /// <summary>
        /// Set when the first costume overall is revealed; checked and cleared in
        /// OnRevealSequenceComplete.
        /// </summary>
        private bool m_IsOnboardingFirstOutfit;

        private System.Action<CharacterRoomController> m_OnCrateTappedCallback;

        /// <summary>
        /// These two flags let the scroll and the zoom finish in either order; whichever finishes
        /// second fires OnPositionAndZoomReached.
        /// </summary>
        private bool m_HasFinishedZooming;
        private bool m_HasScrolledToTarget;

        #endregion

        #region Reveal Sequence Variables
        /// <summary>
        /// Non-null only while a reveal is running; it gates UpdateReveal and stops
        /// OnStarCountUpdated from refreshing the crate mid-reveal.
        /// </summary>
        private MainMenu.UpgradeRevealer m_CurrentRevealer;
        private bool m_PlayExtraParticles;
        /// <summary>
        /// Either the arc or the snake path, chosen by upgrade type.
        /// </summary>
        private System.Action m_ParticlePathUpdater;
        #endregion

        #region Public Properties
        public MicroGames.eCharacterName Character { get { return m_Character; } }
        public UIButton CrateButton { get { return m_Crate.OpenButton; } }
        public UIButton CharacterButton { get{ return m_CharacterAnimation.UIButton; } }
        public event System.Action OnUpgradeRevealSequenceComplete
        {
            add { m_OnUpgradeRevealSequenceComplete += value; }
            remove { m_OnUpgradeRevealSequenceComplete -= value; }
        }
        public event System.Action<CharacterRoomController> OnCrateTappedCallback
        {
            add { m_OnCrateTappedCallback += value; }
            remove { m_OnCrateTappedCallback -= value; }
        }
        public event System.Action OnCrateRevealSequenceComplete
        {
            add { m_OnCrateRevealSequenceComplete += value; }
            remove { m_OnCrateRevealSequenceComplete -= value; }
        }
        /// <summary>
        /// The scroll target for crate taps and the starting point of the camera follow lerp.
        /// </summary>
        public Vector3 CratePosition
        {
            get { return m_Crate.transform.position; }
        }
        #endregion

        #region MonoBehaviour Functions
        /// <summary>
        /// Reads the burst count and the base emission rate before UpdateReveal ever changes them.
        /// </summary>
        void Awake()
        {
            m_NumBurstParticles = m_BurstParticles.emission.GetBurst(0).maxCount;
            m_ParticleStartEmission = m_UpgradeRevealParticles.emission.rateOverTime.constant;
        }


        /// <summary>
        /// The timer ticks first, so UpdateStarCount runs before the reveal step in the same frame.
        /// </summary>
        void Update()
        {
            m_SteeredTimer.Update();

            UpdateReveal();
        }
        #endregion


        #region DC_View Functions
        /// <summary>
        /// While a crate drop is pending, the crate is left alone; StartCrateDrop handles it.
        /// </summary>
        public override void GainFocus(Dictionary<string, object> parameters)
        {
            if (!MainMenu.RoomUpgradeLevels.HasCrateToDrop(m_Character))
            {
                m_Crate.RefreshCrateState();
            }
            UpdateRoomUpgrades();
        }

        /// <summary>
        /// The services must be resolved before UpdateRoomUpgrades reads m_UpgradeLevels, and a
        /// crate waiting to drop starts hidden until StartCrateDrop.
        /// </summary>
        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);

            GameEventDispatcher.AddEventHandler<StarEvents>(OnStarCountUpdated);
            m_UpgradeLevels = SingletonComponent<MainMenu.RoomUpgradeLevels>.Instance;
            m_CameraZoom = SceneServiceLocator.Instance.GetService<CameraZoomController>();
            m_MainMenuScroller = SceneServiceLocator.Instance.GetService<MainMenu.MainMenuScroller>();
            m_CameraShake = SceneServiceLocator.Instance.GetService<CameraShakeController>();

            m_Crate.Initialize(m_Character, OnCrateTapped);
            if (MainMenu.RoomUpgradeLevels.HasCrateToDrop(m_Character))
            {
                m_Crate.gameObject.SetActive(false);
            }

            UpdateRoomUpgrades();

            m_BuyButton.ButtonFiredResponse += OnCharacterBuyButtonPressed;
        }

        /// <summary>
        /// Undoes the subscriptions made in OnViewLoaded and drops the service references.
        /// </summary>
        public override void OnViewClosed()
        {
            base.OnViewClosed();

            GameEventDispatcher.RemoveEventHandler<StarEvents>(OnStarCountUpdated);
            m_UpgradeLevels = null;
            m_CameraZoom = null;
            m_MainMenuScroller = null;
            m_CameraShake = null;

            m_BuyButton.ButtonFiredResponse -= OnCharacterBuyButtonPressed;
        }

        /// <summary>
        /// Sets the hidden flag first so the refresh applies it.
        /// </summary>
        public void HideCrate()
        {
            m_Crate.IsHidden = true;
            m_Crate.RefreshCrateState();
        }

        public void ShowStateBubble()
        {
            m_Crate.ShowStateBubble();
        }
        public void HideStateBubble()
        {
            m_Crate.HideStateBubble(true);
        }

        public void StartPulseCharacter()
        {
            m_CharacterAnimation.PulseHint.TurnOn(false);
        }

        public void StopPulseCharacter()
        {
            m_CharacterAnimation.PulseHint.TurnOff();
        }

        public void StartFirstOutfitHint()
        {
            m_CharacterAnimation.StartFirstOutfitHint();
        }

        public void EndFirstOutfitHint()
        {
            m_CharacterAnimation.EndFirstOutfitHint();
        }

        public UIButton GetFirstOutfitButton()
        {
            return m_CharacterAnimation.GetFirstOutfitButton();
        }

        /// <summary>
        /// The stored completion callbacks go to the crate once and are cleared, so they cannot
        /// fire for a later drop.
        /// </summary>
        public void StartCrateDrop()
        {
            m_Crate.PlayCrateDropping(m_OnCrateRevealSequenceComplete);
            m_OnCrateRevealSequenceComplete = null;
        }

        /// <summary>
        /// Only a Released touch on the sticker just revealed ends the wait; it lifts the touch
        /// allowance, stops listening for lines and runs the held next-line action.
        /// </summary>
        public override void OnNotify(ISubject subject, object args)
        {
            base.OnNotify(subject, args);

            if ((subject is MainMenu.Sticker) && (args is TransformableController.TouchStates))
            {
                MainMenu.Sticker sticker = subject as MainMenu.Sticker;
               TransformableController.TouchStates touchState = (TransformableController.TouchStates)args;

                if (sticker == m_StickerToReveal)
                {
                    if (touchState == TransformableController.TouchStates.Released)
                    {
                        // Allow stickers to be transformed again
                        SingletonComponent<TouchManager>.Instance.RemoveFromAllowableTouches(m_StickerToReveal.TouchComponent.getTouchHandler());

                        GameEventDispatcher.RemoveEventHandler<AnouncementLinePlayedEvent>(OnAnnouncementLineShown);

                        if (m_FinishAnnouncement != null)
                        {
                            System.Action temp = m_FinishAnnouncement;
                            m_FinishAnnouncement = null; // this is in case the next thing in the list crashes
                                                         // if m_StickerToReveal attaches a method and finish announcement is set to null, it could crash this whole things
                            temp();
                        }

                        // Cleared after the callback, so further touches on this sticker are
                        // ignored.
                        m_StickerToReveal = null;
                    }
                }
            }
        }


        /// <summary>
        /// The onboarding first crate forces the crate's onboarding state, and a later tap then
        /// skips the second scroll.
        /// </summary>
        public void ScrollToTarget(System.Action onScrollDone, bool zoom = true, bool isOnboardingFirstCrate = false)
        {
            m_OnScrollDone = onScrollDone;
            m_IsOnboardingFirstCrate = isOnboardingFirstCrate;
            if (m_IsOnboardingFirstCrate) { m_Crate.ForceOnboarding();}
            ScrollToTarget(CratePosition, zoom);
        }

        #endregion

        #region CharacterRoom Functions
        /// <summary>
        /// Turns touches off until the reveal finishes or the first-outfit step turns them back on,
        /// so the crate cannot be opened twice; outside onboarding it scrolls to the crate first
        /// and steers the stars once there.
        /// </summary>
        void OnCrateTapped()
        {
            SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;
           

            var context = SceneServiceLocator.Instance.GetService<MainMenu.MainMenuContext>();
            if (context != null)
            {
                context.HideUI();
            }

            if (m_IsOnboardingFirstCrate)
            {
                m_IsOnboardingFirstCrate = false;
                SteerStars();
            }
            else
            {
                ScrollToTarget(SteerStars);
            }

            if (!CYLAVELSaveDataHandler.HasOpenedFirstCrate)
            {
                CYLAVELSaveDataHandler.HasOpenedFirstCrate = true;

                SingletonComponent<AnouncementTriggering>.Instance.HideCurrentAnouncement();
            }

            if (m_OnCrateTappedCallback != null)
            {
                m_OnCrateTappedCallback(this);
            }
            TelemetrySharedData.m_NumberOfCratesOpenedBeforeRun++;
        }

        /// <summary>
        /// Without zoom, the zoom counts as done at once and ZoomToY keeps the current scale; the
        /// unsubscribe before each subscribe stops repeated calls from stacking handlers.
        /// </summary>
        void ScrollToTarget(Vector3 position, bool zoom = true)
        {
            float finalZoom = ZOOM_SCALE;
            if (!zoom)
            {
                finalZoom = m_CameraZoom.CurrentScale;
                m_HasFinishedZooming = true;
            }
            else
            {
                m_HasFinishedZooming = false;
                m_CameraZoom.OnZoomDone -= OnZoomDone;
                m_CameraZoom.OnZoomDone += OnZoomDone;
            }

            m_HasScrolledToTarget = false;
            m_MainMenuScroller.OnScrollDone -= OnScrolledToTarget;
            m_MainMenuScroller.OnScrollDone += OnScrolledToTarget;

            m_MainMenuScroller.ScrollToWorld(position);


            m_CameraZoom.ZoomToY(position.y, 0.4f, finalZoom);
        }

        /// <summary>
        /// Unhooks itself so later zooms by other callers do not trigger this flow.
        /// </summary>
        void OnZoomDone()
        {
            m_CameraZoom.OnZoomDone -= OnZoomDone;
            m_HasFinishedZooming = true;

            if (m_HasScrolledToTarget)
            {
                OnPositionAndZoomReached();
            }
        }

        /// <summary>
        /// Same pattern as OnZoomDone, with the roles swapped.
        /// </summary>
        private void OnScrolledToTarget(int index)
        {
            m_MainMenuScroller.OnScrollDone -= OnScrolledToTarget;
            m_HasScrolledToTarget = true;

            if (m_HasFinishedZooming)
            {
                OnPositionAndZoomReached();
            }
        }

        void OnPositionAndZoomReached()
        {
            DCUtilities.FireCallback(ref m_OnScrollDone);
        }

        #endregion

        #region Reveal Rooms
        /// <summary>
        /// With four entries and an unlocked character, entry 0 is hidden and entries 1 to 3 show
        /// if levels 0 to 2 are visible; the common upgrade is only ever turned on here, never off.
        /// </summary>
        void UpdateRoomUpgrades()
        {
            // Always show basic drapes
            bool characterUnlocked = Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(m_Character);
            for (int i = 0; i < m_RoomUpgrades.Length; i++)
            {
                if (i == 0)
                {
                    m_RoomUpgrades[i].SetRenderersActive(!characterUnlocked);
                }
                else
                {
                    bool isVisible = characterUnlocked && m_UpgradeLevels.IsRoomUpgradeVisible(m_Character, (i - 1));
                    m_RoomUpgrades[i].SetRenderersActive(isVisible);
                }
            }

            if (m_CommonRoomUpgrade != null)
            {
                if (m_UpgradeLevels.GetNumCommonRoomUpgradesVisible(m_Character) > 0)
                {
                    m_CommonRoomUpgrade.SetRenderersActive(true);
                }
            }
        }

        /// <summary>
        /// Skipped during a reveal and while a crate drop is pending, so star changes from the
        /// count-down do not disturb the crate.
        /// </summary>
        void OnStarCountUpdated(StarEvents starEvent)
        {
            if (m_CurrentRevealer == null)
            {
                if (!MainMenu.RoomUpgradeLevels.HasCrateToDrop(m_Character))
                {
                    m_Crate.RefreshCrateState();
                }
            }
        }

        /// <summary>
        /// The upgrade type picks the revealer, the particle path and whether extra particles play;
        /// the upgrade is recorded as revealed right away, while the animation is only starting.
        /// </summary>
        void StartRevealSequence()
        {
            MainMenu.RoomUpgradeLevels.eUpgradeType upgradeType = m_UpgradeLevels.GetNextUpgradeType(m_Character);
            string stickerName = m_UpgradeLevels.GetNextStickerName(m_Character);

            m_MainMenuScroller.SetClampedSlicesActive(true);

            // Position the particle system
            Vector3 position = m_Crate.transform.position;
            // Keeps the particle parent's own depth and takes only the crate's x and y.
            position.z = m_UpgradeRevealParticles.transform.parent.position.z;
            m_UpgradeRevealParticles.transform.parent.position = position;

            m_StartingZoom = m_CameraZoom.CurrentScale;
            m_MaxZoom = ZOOM_SCALE;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = CRATE_OPEN_SFX });

            // Set up the room upgrade revealer
            if (upgradeType == MainMenu.RoomUpgradeLevels.eUpgradeType.ROOM)
            {
                m_CurrentRevealer = GetRoomRevealer();

                m_PlayExtraParticles = false;
                m_ParticlePathUpdater = UpdateParticlePathSnake;
            }
            else if (upgradeType == MainMenu.RoomUpgradeLevels.eUpgradeType.COSTUME)
            {
                m_CurrentRevealer = m_CharacterAnimation.CostumeRevealer;
                m_PlayExtraParticles = true;
                m_ParticlePathUpdater = UpdateParticlePathArc;

                // A count of zero means this is the first costume in the game, which triggers
                // first-outfit onboarding when the reveal ends.
                if (m_UpgradeLevels.GetTotalNumCostumesUnlocked() == 0)
                {
                    m_IsOnboardingFirstOutfit = true;
                }
            }
            else if (upgradeType == MainMenu.RoomUpgradeLevels.eUpgradeType.COMMON_ROOM)
            {
                m_CurrentRevealer = m_CommonRoomUpgrade;
                // Zoom that fits the revealer's width on screen: a base width of 1080 and a
                // revealer width of 900 give 1.2, and the clamp keeps it between 1 and 1.4.
                m_MaxZoom = m_CameraZoom.BaseScreenWidth / m_CurrentRevealer.Width;
                m_MaxZoom = Mathf.Clamp(m_MaxZoom, 1f, ZOOM_SCALE);

                m_PlayExtraParticles = false;
                m_ParticlePathUpdater = UpdateParticlePathArc;
            }
            else if (upgradeType == MainMenu.RoomUpgradeLevels.eUpgradeType.STICKER)
            {
                MainMenu.DCStickerOnStageManager dcStickerManager = (MainMenu.DCStickerOnStageManager)StickerOnStageManager.Instance;
                m_StickerToReveal = dcStickerManager.RevealSticker(stickerName);
                m_CurrentRevealer = m_StickerToReveal.StickerRevealer;
                m_PlayExtraParticles = true;
                m_ParticlePathUpdater = UpdateParticlePathArc;
            }

            // Start up the Burst Particles
            m_CurrentBurstLocalPositions = m_CurrentRevealer.InitializeReveal(m_BurstParticles.transform.parent);
            m_CurrentBurstIndex = 0;
            // Start the reveal sequence
            m_Crate.PlayCrateOpening(TIMELINE_SPEED, OnCrateOpened);

            m_UpgradeLevels.OnUpgradeRevealed(m_Character);

            CYLAVELSaveDataHandler.AffordableCratePromptNumLoops = 1;

        }
        /// <summary>
        /// Called when the crate has opened; the speed is set after Play, once the playable graph
        /// exists.
        /// </summary>
        void OnCrateOpened()
        {

            m_UpgradeRevealTimeline.Play();
            m_UpgradeRevealTimeline.playableGraph.GetRootPlayable(0).SetSpeed(TIMELINE_SPEED);
            m_UpgradeRevealParticles.Play();

        }


        /// <summary>
        /// Returns the first room upgrade whose level is not yet visible: if levels 0 and 1 are
        /// visible, it returns entry 3, for level 2.
        /// </summary>
        MainMenu.UpgradeRevealer GetRoomRevealer()
        {
            // Find a room upgrade to reveal
            for (int i = 1; i < m_RoomUpgrades.Length; i++)
            {
                if (!m_UpgradeLevels.IsRoomUpgradeVisible(m_Character, i - 1))
                {
                    return m_RoomUpgrades[i];
                }
            }
            // Should NOT happen
            DCDebudge.LogError("CYLAVEL.Menu", NO_RENDERER_ERROR_MESSAGE);
            return null;
        }

        /// <summary>
        /// Four phases run from the timeline ratios: camera follow, particle path, shape widening,
        /// then the top-to-bottom sweep that drives the reveal, the bursts and the shake.
        /// </summary>
        void UpdateReveal()
        {
            if ((m_CurrentRevealer == null) || m_UpgradeRevealTimeline.state != UnityEngine.Playables.PlayState.Playing)
                return;

            Vector3 position = Vector3.zero;

            // Move the Camera and Scroller
            if (m_CameraFollowRatio <= 1f)
            {
                // The camera and the scroller are snapped rather than tweened, so they match the
                // timeline exactly each frame.
                position = Vector3.Lerp(CratePosition, m_CurrentRevealer.ZoomToPosition, m_CameraFollowRatio);
                float scale = Mathf.Lerp(m_StartingZoom, m_MaxZoom, m_CameraFollowRatio);
                m_CameraZoom.SnapToY(position.y, scale);
                m_MainMenuScroller.SnapToWorld(position);
            }

            // Move the particles along the path
            if (m_ParticleFollowRatio <= 1f)
            {
                if (m_ParticlePathUpdater != null)
                    m_ParticlePathUpdater();
            }

            // Widen the particle shape
            if (m_ParticleShapeRatio < 1f)
            {
                // The emission rate and the shape's z scale grow together toward the revealer
                // width; with a start rate of 20 and a width of 400, the rate goes from 20 to 40
                // while the shape grows from 1 to 400.
                float shapeSize = m_CurrentRevealer.Width;

                ParticleSystem.EmissionModule emission = m_UpgradeRevealParticles.emission;
                ParticleSystem.MinMaxCurve emissionCurve = emission.rateOverTime;
                float maxRate = m_ParticleStartEmission * (1f + (shapeSize * PARTICLE_EMISSION_TO_SHAPE_WIDTH_MULTIPLIER));
                emissionCurve.constant = Mathf.Lerp(m_ParticleStartEmission, maxRate, m_ParticleShapeRatio);
                emission.rateOverTime = emissionCurve;

                ParticleSystem.ShapeModule shape = m_UpgradeRevealParticles.shape;
                Vector3 scale = shape.scale;
                scale.z = Mathf.Lerp(1f, shapeSize, m_ParticleShapeRatio);

                shape.scale = scale;
            }

            // Move the particles toward the top
            if (m_ParticleFollowRatio >= 1f && m_ParticleRevealRatio <= 1f)
            {
                position = Vector3.Lerp(m_CurrentRevealer.TopAnchor.position, m_CurrentRevealer.BottomAnchor.position, m_ParticleRevealRatio);
                position.z = m_UpgradeRevealParticles.transform.position.z;
                m_UpgradeRevealParticles.transform.position = position;

                // Drive the Reveal Renderers
                m_CurrentRevealer.UpdateReveal(position.y, m_RoomUpgradeRevealFadeRatio);

                UpdateBurstParticles();

                UpdateCameraShake();

            }
        }

        /// <summary>
        /// A straight line from the particle parent to the top anchor, lifted by a sine bump that
        /// is 0 at both ends.
        /// </summary>
        private void UpdateParticlePathArc()
        {
            Vector3 position = Vector3.Lerp(m_UpgradeRevealParticles.transform.parent.position, m_CurrentRevealer.TopAnchor.position, m_ParticleFollowRatio);
            position.y += Mathf.Sin(m_ParticleFollowRatio * Mathf.PI) * PARTICLE_ARC_HEIGHT;
            position.z = m_UpgradeRevealParticles.transform.position.z;
            m_UpgradeRevealParticles.transform.position = position;
        }

        /// <summary>
        /// Eases the ratio with OutQuad, then adds sin(eased * 4 * PI), which is two full
        /// side-to-side swings; its amplitude is 100 at the start, 50 at eased 0.5 and 0 at the
        /// top.
        /// </summary>
        private void UpdateParticlePathSnake()
        {
            float easedTimeRatio = DG.Tweening.Core.Easing.EaseManager.Evaluate(Ease.OutQuad, null, m_ParticleFollowRatio, 1f, 0f, 0f);

            Vector3 position = Vector3.Lerp(m_UpgradeRevealParticles.transform.parent.position, m_CurrentRevealer.TopAnchor.position, easedTimeRatio);
            position.x += Mathf.Sin(easedTimeRatio * Mathf.PI * 4f) * (PARTICLE_SNAKE_WIDTH * (1f - easedTimeRatio));
            position.z = m_UpgradeRevealParticles.transform.position.z;
            m_UpgradeRevealParticles.transform.position = position;
        }

        /// <summary>
        /// Fires every burst position the particles have moved down to or past, possibly several in
        /// one frame, and stops at the first one still below the particles.
        /// </summary>
        private void UpdateBurstParticles()
        {
            float position = transform.InverseTransformPoint(m_UpgradeRevealParticles.transform.position).y;

            if ((m_CurrentBurstLocalPositions != null) && (m_CurrentBurstLocalPositions.Count > 0))
            {
                for (int i = m_CurrentBurstIndex; i < m_CurrentBurstLocalPositions.Count; i++)
                {
                    if (position <= m_CurrentBurstLocalPositions[i].y)
                    {
                        Vector3 emitterPosition = m_CurrentBurstLocalPositions[i];
                        emitterPosition.z = m_BurstParticles.transform.localPosition.z;

                        m_BurstParticles.transform.localPosition = emitterPosition;
                        m_BurstParticles.Emit(m_NumBurstParticles);

                        // Moves the index past the fired position so it never fires twice.
                        m_CurrentBurstIndex = i + 1;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        private void UpdateCameraShake()
        {
            if (m_CameraShakeIntensity > 0f)
            {
                m_CameraShake.Shake(m_CameraShakeIntensity, BURST_CAMERA_SHAKE_DURATION, true, false, m_CameraShakeAxis);
            }
        }

        /// <summary>
        /// A sticker line holds its next-line action until the sticker is released; the
        /// first-outfit line enables touch only for the character and outfit buttons, unzooms, and
        /// holds its action until the outfit is swapped.
        /// </summary>
        void OnAnnouncementLineShown(AnouncementLinePlayedEvent eventData)
        {
            // If we are a sticker SOF line
            if (STICKER_LINES.Contains(eventData.Key))
            {
                m_FinishAnnouncement = eventData.TriggerNextLineAction;
            }
            // We got to the first O.S do additional set up
            else if (eventData.Key == VO_FIRST_OUTFIT_LINE)
            {
                SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;
                SingletonComponent<TouchManager>.Instance.AddToAllowableTouches(this.CharacterButton.TouchHandler);
                StartFirstOutfitHint();
                SingletonComponent<TouchManager>.Instance.AddToAllowableTouches(GetFirstOutfitButton().TouchHandler);

                m_MainMenuScroller.SetAutoCenterEnable(false);


                UnZoomCamera();
                CharacterButton.SetActive(true);

                GetFirstOutfitButton().ButtonFiredResponse += OnClothingSwapped;

                m_FinishAnnouncement = eventData.TriggerNextLineAction;
                // Stops listening, so the first-outfit setup runs only once.
                GameEventDispatcher.RemoveEventHandler<AnouncementLinePlayedEvent>(OnAnnouncementLineShown);
            }
        }

        /// <summary>
        /// Records where the store was opened from for telemetry, then opens the store scene
        /// additively.
        /// </summary>
        private void OnCharacterBuyButtonPressed()
        {
            MoreAppsManager.Instance.HideMoreAppsButtonImmediately(true);
            //For Telemetry
            TelemetrySharedData.m_StoreEntryPoint = "crate";
            TelemetrySharedData.m_StoreEntryPointDetail = "_" + m_Character;
            TelemetrySharedData.m_StoreEntryTime = System.DateTime.Now;
            SingletonComponent<FlowManager>.Instance.TriggerAction("GO_TO_STORE", null, null, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }

        #endregion 

        #region First Outfit Onboarding
        /// <summary>
        /// Listening starts before the announcement is triggered, so the first line is not missed.
        /// </summary>
        void StartFirstOutfitOnboarding()
        {
            GameEventDispatcher.AddEventHandler<AnouncementLinePlayedEvent>(OnAnnouncementLineShown);

            SingletonComponent<AnouncementTriggering>.Instance.FirstOutfitRevealed();
        }

        /// <summary>
        /// Undoes the first-outfit setup from OnAnnouncementLineShown, then lets the announcement
        /// move on.
        /// </summary>
        void OnClothingSwapped()
        {
            EndFirstOutfitHint();
                
            m_MainMenuScroller.SetCallForActionActive(true);
            m_MainMenuScroller.SetAutoCenterEnable(true);

            GetFirstOutfitButton().ButtonFiredResponse -= OnClothingSwapped;
            SingletonComponent<TouchManager>.Instance.RemoveFromAllowableTouches(this.CharacterButton.TouchHandler);
            SingletonComponent<TouchManager>.Instance.RemoveFromAllowableTouches(GetFirstOutfitButton().TouchHandler);

            DCUtilities.FireCallback(ref m_FinishAnnouncement);
        }

        void UnZoomCamera()
        {
            var cameraZoom = SceneServiceLocator.Instance.GetService<CameraZoomController>();
            cameraZoom.UnZoom(0.4f);
        }

        /// <summary>
        /// Maps the crate's target from the main camera to the GUI camera through viewport space;
        /// with 50 stars and a cost of 10, the count goes from 50 to 40, one star is emitted now
        /// and 9 are emitted over the timer.
        /// </summary>
        void SteerStars()
        {
            // Steer stars towards the crate so player feels like they are using it to open the crate. 
            // Also interacts with TouchManager so we can't tap the crate, open it, and then open it again
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = STARS_TO_CRATE_SFX });
            m_SteeredStars = SceneServiceLocator.Instance.GetService<SteeredParticles>();
            m_StarCounter = SceneServiceLocator.Instance.GetService<StarCounter>();
            Vector3 transitionPosition = CameraManager.Instance.GUICamera.ViewportToWorldPoint(CameraManager.Instance.MainCamera.WorldToViewportPoint(m_Crate.SteeredTarget));
            transitionPosition.z = m_SteeredStars.ParticleSystem.transform.position.z;

            m_SteeredStars.Initialize(transitionPosition, true, null, OnLastParticleAbsorbed);
            m_SteeredStars.ParticleSystem.Emit(1);

            m_StartingStarCount = Singleton<ProgressionSaver>.Instance.StarsCount;
            m_EndingStarCount = m_StartingStarCount - m_UpgradeLevels.GetNextUpgradeCost(m_Character);

            m_StarsToEmit = (m_StartingStarCount - m_EndingStarCount) - 1; // one less as we will emit one once the object is instantiated

            m_SteeredTimer.m_OnUpdate = UpdateStarCount;
            m_SteeredTimer.Start(STEERED_STARS_DURATION);

            UIPanel panel = m_SteeredStars.GetComponentInParent<UIPanel>();
            float duration = panel.m_AnimationDuration;
            // Zeroing the duration shows the panel at once; the authored duration is restored
            // right after.
            panel.m_AnimationDuration = 0;
            panel.Show(true, true, false);
            panel.m_AnimationDuration = duration;
        }

        /// <summary>
        /// With 50 to 40 at timer ratio 0.5, the count is 45, so 5 stars stay in flight; if 9 were
        /// still to emit, 4 go out now and 5 remain, and at ratio 1 all remaining stars are
        /// emitted.
        /// </summary>
        void UpdateStarCount()
        {
            int newStarCount = (int)Mathf.Lerp(m_StartingStarCount, m_EndingStarCount, m_SteeredTimer.Ratio);

            // Let the steered particles update the star count on the HUD
            int particleStarCount = newStarCount - m_EndingStarCount;
            if (m_StarsToEmit > particleStarCount)
            {
                m_SteeredStars.ParticleSystem.Emit(m_StarsToEmit - particleStarCount);
                m_StarsToEmit = particleStarCount;
            }

            m_StarCounter.Initialize(newStarCount);
        }


        /// <summary>
        /// Sets the final count, releases the star services and starts the reveal.
        /// </summary>
        void OnLastParticleAbsorbed(SteeredParticles sender, params object[] parameters)
        {
            m_StarCounter.Initialize(m_EndingStarCount);
            m_StarCounter = null;
            m_SteeredStars = null;

            StartRevealSequence();
        }

        #endregion

        #region API
        /// <summary>
        /// Stops only the travelling reveal particles; the reveal state is left for
        /// OnRevealSequenceComplete.
        /// </summary>
        public void StopParticleSystem()
        {
            m_UpgradeRevealParticles.Stop();
        }

        /// <summary>
        /// Uses the revealer chosen in StartRevealSequence, so it is only valid during a reveal.
        /// </summary>
        public void OnParticlesReachedTopAnchor()
        {
            if (m_PlayExtraParticles)
            {
                Vector3 position = m_CurrentRevealer.ZoomToPosition;
                position.z = m_ExtraParticles.transform.position.z;
                m_ExtraParticles.transform.position = position;
                m_ExtraParticles.Play();
            }

            // Start up the character animation
            if (m_CurrentRevealer is MainMenu.CharacterRevealer)
            {
                m_CharacterAnimation.OnParticlesReachedTopAnchor();
            }

        }

        /// <summary>
        /// Clears m_CurrentRevealer, which ends UpdateReveal; first-outfit onboarding takes over
        /// the flow, and otherwise a revealed sticker gets touch and observation before the
        /// announcement and unzoom, with touches turned back on.
        /// </summary>
        public void OnRevealSequenceComplete()
        {
            m_CurrentRevealer.ReleaseReveal();

            // Finish up the character animation
            if (m_CurrentRevealer is MainMenu.CharacterRevealer)
            {
                m_CharacterAnimation.OnRevealComplete();
            }

            m_CurrentRevealer = null;
            m_ParticlePathUpdater = null;
            m_MainMenuScroller.SetClampedSlicesActive(false);

            if (m_IsOnboardingFirstOutfit)
            {
                m_IsOnboardingFirstOutfit = false;
                StartFirstOutfitOnboarding();
            }
            else
            {
                if (m_StickerToReveal != null)
                {
                    GameEventDispatcher.AddEventHandler<AnouncementLinePlayedEvent>(OnAnnouncementLineShown);

                    SingletonComponent<TouchManager>.Instance.AddToAllowableTouches(m_StickerToReveal.TouchComponent.getTouchHandler());
                    m_StickerToReveal.RegisterObserver(this);
                    ((MainMenu.DCStickerOnStageManager)StickerOnStageManager.Instance).OnStickerRevealed();
                }

                SingletonComponent<AnouncementTriggering>.Instance.NewCrateRevealed(m_Character,  m_UpgradeLevels.GetCurrentUpgradeLevel(m_Character));

                m_CameraZoom.UnZoom(0.4f);

                SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;
            }
        }
        #endregion
    }
}
