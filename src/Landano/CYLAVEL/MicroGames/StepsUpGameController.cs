/*
 * Arrow micro-game in which the character runs to each ladder and climbs it, one ladder per
 * triggered arrow, until it reaches the bomb at the top. AssignVisual binds the character, run
 * animation, camera and background. Initialize reads difficulty timing, resets the character and
 * ladder index, sets camera bounds and re-arms the bomb visuals. Each triggered arrow starts a
 * two-leg tween chain tracked by m_AnchorIndex. When the final climb ends with no arrow left, the
 * character is replaced by a defusing pose at the bomb and the bomb's glow is switched off, then a
 * timer shows the victory sprite. The intro and ambience loops start on the transition-out event
 * and are stopped when the last arrow triggers or the game ends.
 */
using TelraTia.SeededRandom;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using DG.Tweening;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Class <c>StepsUpGameController</c> Handles responsability for the StepsUp game mode
    /// </summary>
    public class StepsUpGameController : BaseArrowGameController
    {
        // Names for the visuals to reference when
        // getting the assets from the Visual
        public const string CHARACTER_VISUAL_NAME = "Character";
        public const string CHARACTER_SPRITE_VISUAL_NAME = "CharacterVisual";
        public const string LADDER_VISUAL_NAME_FORMAT = "Ladder ({0})";
        public const string LADDER_START_ANCHOR_VISUAL_NAME = "Start";
        public const string LADDER_END_ANCHOR_VISUAL_NAME = "End";

        // Related to the audios for the minigame
        private const string AMBIANCE_AUDIO_EVENT = "CYLAVEL_IG_Amb_CityExt";
        private const string INTRO_AUDIO_EVENT = "CYLAVEL_BgSt_Intro";
        private const string RUN_UP_AUDIO_EVENT = "CYLAVEL_BgSt_RunUp";
        private const string DISARMED_AUDIO_EVENT = "CYLAVEL_BgSt_Disarmed";

        // Related to character placement / movement
        private const float CHARACTER_TRANSITION_TIME = 0.4f;
        private const float CHARACTER_SCALING = 0.2f;
        private const int CHARACTER_SCALING_VIBRATO = 7;

        // Name of the visuals to reference in the two internal transform
        // dictionaries
        private const string ARMED_VISUALS_SUFFIX = "_ArmedVisuals";
        private const string LEFT_DIFFUSION_ANCHOR_SUFFIX = "_DiffusingAnchorLeft";
        private const string RIGHT_DIFFUSION_ANCHOR_SUFFIX = "_DiffusingAnchorRight";
        private const string GLOW_VISUAL_NAME = "Glow";
        private const string BOTTOM_ANCHOR_VISUAL_NAME = "BottomLimit";

        // Static rotations for the player
        private static readonly Vector3 RIGHT_ROTATION = new Vector3(0, 0, 0);
        private static readonly Vector3 LEFT_ROTATION = new Vector3(0, 180, 0);

        // Sprite names for the player (Batgirl)
        private const string IDLE_SPRITE = "Batgirl06";
        private const string BATGIRL_VICTORY_SPRITE = "Batgirl05";
        private const string BATGIRL_DEFUSING_SPRITE = "Batgirl07";

        // Attributes
        private const int POINTS_PER_LADDER = 2;

        [SerializeField] private StepsUpCameraController m_CameraController = default;
        [SerializeField] private MicroGameContext m_GameContext = default;
        [SerializeField] private MicroGamePlayState m_PlayState = default;
        [SerializeField] private StepsUpBackground m_Background = default;

        [SerializeField] private LandanoSpriteSequencer m_RunAnimation = default;
        [SerializeField] private LandanoSpriteSequencer[] m_ExplosionSequencers = default;

        public LandanoSpriteSequencer[] ExplosionSequencers => m_ExplosionSequencers;

        // Conveniance for the external state. Since this object is usually at the root of everything for an arrow minigame.
        public bool HasTimedOut => m_PlayState.HasTimerExpired;

        // Player objects
        private Transform m_CharacterTransform;
        private LandanoSprite m_CharacterSprite;

        // Transform controls
        public MinMaxFloat Bounds { get; private set; }

        // Visuals for the Bomb Final position
        private Transform m_CurrentBombArmedVisuals;
        private Transform m_CurrentBombLeftCharacterAnchor;
        private Transform m_CurrentBombRightCharacterAnchor;
        private ParticleSystem[] m_BombParticleSystems;

        // Attributes and Variables
        private float m_RunDuration = 0.15f;
        /// <summary>
        /// Created for the victory pose and ticked in Update; it stays null until the first defuse.
        /// </summary>
        private Timer m_VictoryPoseTimer;
        /// <summary>
        /// Counts tween legs: even values are a run to a ladder's start, odd values a climb to its
        /// end, and value / 2 is the ladder index.
        /// </summary>
        private int m_AnchorIndex = 0;
        /// <summary>
        /// Captured on the first Initialize and restored on later ones, so replays start from the
        /// same spot.
        /// </summary>
        private Vector3? m_CharacterInitialPosition = null;
        private float m_LerpSpeed = 6;

        // Cached Variables
        private GameRunMicroGameState m_GameRunMicroGameState;

        public StepsUpGameController() : base()
        {
        }

        /// <summary>
        /// Looked up from the scene service locator on first use and then cached. The cast assumes
        /// the microgame state is a GameRunMicroGameState.
        /// </summary>
        private GameRunMicroGameState CurrentGameRunMicroGameState
        {
            get
            {
                if (m_GameRunMicroGameState == null)
                {
                    m_GameRunMicroGameState = (GameRunMicroGameState)
                        SceneServiceLocator.Instance
                            .GetService<GameRunContext>()
                            .GetState(eGameRunStateId.MICROGAME_STATE);
                }

                return m_GameRunMicroGameState;
            }
        }

        void Update()
        {
            // The victory timer is ticked here by hand, so its callback only fires while this
            // component updates.
            if (m_VictoryPoseTimer != null)
            {
                m_VictoryPoseTimer.Update();
            }
        }

        private void LateUpdate()
        {
            // Copied every frame so the background follows the camera's ratio.
            m_Background.Ratio = m_CameraController.Ratio;
        }

        #region BaseArrowGameController override methods

        /// <summary>
        /// Method <c>Initialize</c> Initializes the game mode
        /// </summary>
        public override void Initialize(ArrowMechanicContext context, TelraTia.SeededRandom.Random random)
        {
            base.Initialize(context, random);

            // Get explosion sequencers reference
            foreach (var sequencer in m_ExplosionSequencers)
            {
                // Each sequencer is rebound to the visual's sprite with the same game object name.
                // That sprite is then hidden.
                sequencer.ClearReferences();
                sequencer.AssignLandanoSprite(m_Visual.GetAsset<LandanoSprite>(sequencer.gameObject.name));
                sequencer.Sprite.gameObject.SetActive(false);
            }

            // Both values are per-difficulty arrays indexed by the context's difficulty.
            m_RunDuration = m_Config.GetDifficultyForMicroGame(context.MicroGameID).RunningDuration[context.Difficulty];
            m_LerpSpeed = m_Config.GetDifficultyForMicroGame(context.MicroGameID).LerpSpeed[context.Difficulty];

            // Add event handler
            GameEventDispatcher.AddEventHandler<BaseGameEvent>(HandleGameEvent);

            // Reset Variables and control points
            m_AnchorIndex = 0;

            // Store the character's initial position, if it has not been stored already
            if (!m_CharacterInitialPosition.HasValue)
            {
                m_CharacterInitialPosition = m_CharacterTransform.position;
            }
            else
            {
                m_CharacterTransform.position = m_CharacterInitialPosition.Value;
            }

            // Setup character / camera bounds
            var camera = CameraManager.Instance.MainCamera;
            float cameraLeftBound = camera.orthographicSize;

            // The lower bound is the bottom anchor's height plus the camera's orthographic
            // half-height. The upper bound is that half-height times the swipe count, minus half
            // of it. With size 5, 4 swipes and the anchor at -10, the bounds are -5 and 17.5.
            Bounds = new MinMaxFloat(
                context.MicroGameVisual.GetAsset<Transform>(BOTTOM_ANCHOR_VISUAL_NAME).position.y + cameraLeftBound,
                (cameraLeftBound * m_LevelController.SwipeDirections.Count) - (cameraLeftBound / 2)
            );

            m_CameraController.AssignBounds(Bounds);

            var data = ((StepsUpLevelController)m_LevelController).CurrentLevelData.Ladders;
            // Starts the camera at the height of the last ladder's end anchor.
            m_CameraController.ForcePosition(data[data.Count - 1].EndAnchor.position.y);

            // Faces the character toward the first ladder's start, since m_AnchorIndex is now 0.
            RotateCharacter();
            InitializeBombVisuals();
        }

        public override void AssignVisual(AssetVisual visual)
        {
            base.AssignVisual(visual);

            // Character stuff
            m_CharacterTransform = m_Visual.GetAsset<Transform>(CHARACTER_VISUAL_NAME);
            m_CharacterSprite = m_Visual.GetAsset<LandanoSprite>(CHARACTER_SPRITE_VISUAL_NAME);

            // The main sprite is shown again and reset to idle because a victory pose hides it.
            m_CharacterSprite.gameObject.SetActive(true);
            m_CharacterSprite.SwitchSprite(IDLE_SPRITE);
            m_RunAnimation.AssignLandanoSprite(m_CharacterSprite);

            // Setup Camera
            m_CameraController.SetLerpSpeed(m_LerpSpeed);
            m_CameraController.AssignVisual(visual);

            m_Background.AssignVisual(visual);
        }

        /// <summary>
        /// Method <c>OnGameEnded</c> Handles what happens to stop the
        /// game session
        /// </summary>
        public override void OnGameEnded()
        {
            // The loops are stopped before the base class ends the session.
            GameEndedAudio();
            base.OnGameEnded();
        }

        /// <summary>
        /// Method <c>Clear</c> Resets the level
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            m_RunAnimation.Stop();
            m_CharacterSprite = null;
            m_CameraController.Clear();

            m_RunAnimation.ClearReferences();

            // Removes the handler added in Initialize.
            GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(HandleGameEvent);
        }

        public override void OnGameStart()
        {
            base.OnGameStart();

            // Shown at game start and hidden by the first swipe in OnSwipeTriggered.
            CurrentGameRunMicroGameState.ShowInstructionText();
        }

        #endregion

        #region BaseArrowMechanicController override methods

        protected override void TriggerNextArrow()
        {
            base.TriggerNextArrow();

            MoveToNextArrow();
        }

        #endregion

        #region Private methods

        protected void MoveToNextArrow()
        {
            // Kills any running tween on the character, so a quick new arrow restarts from the
            // current spot without the old OnComplete firing.
            m_CharacterTransform.DOKill();

            GameEventDispatcher.DispatchEvent<SFXAudioEvent>(new SFXAudioEvent
            {
                Key = RUN_UP_AUDIO_EVENT
            });

            // An even index runs to the ladder's start, and that tween's OnComplete calls this
            // method again for the odd leg. An odd index climbs to the end with a bounce, then
            // OnRunFinished runs. Indices 0 and 1 use ladder 0, and 2 and 3 use ladder 1.
            if (m_AnchorIndex % 2 == 0)
            {
                m_RunAnimation.Play(0, false);

                var ladder = GetCurrentLadder();
                Vector3 targetPosition = GetCharacterPosition(ladder.StartAnchor.position);
                m_CharacterTransform.DOMove(targetPosition, m_RunDuration)
                    .OnComplete(MoveToNextArrow);

                // Facing is set after the tween starts, but the character has not moved yet, so
                // the comparison uses its current position.
                RotateCharacter(true);
            }
            else
            {
                var ladder = GetCurrentLadder();
                Vector3 targetPosition = GetCharacterPosition(ladder.EndAnchor.position);
                m_CharacterTransform.DOMove(targetPosition, m_RunDuration)
                    .SetEase(Ease.OutBounce)
                    .OnComplete(OnRunFinished);

                RotateCharacter(false);
            }

            // Incremented after the leg is set up, so the even leg's OnComplete sees the odd
            // index.
            m_AnchorIndex++;
        }

        protected StepsUpLevelController.StepsUpLadderData GetCurrentLadder()
        {
            var stepsUpLevel = (StepsUpLevelController)m_LevelController;
            var ladders = stepsUpLevel.CurrentLevelData.Ladders;
            // Integer division pairs the two legs of each ladder. Past the last ladder, null is
            // returned.
            int ladderIndex = m_AnchorIndex / 2;

            if (ladderIndex >= ladders.Count)
            {
                return null;
            }

            return ladders[ladderIndex];
        }

        protected void RotateCharacter(bool targetStartAnchor = true)
        {
            var ladder = GetCurrentLadder();

            if (ladder != null)
            {
                Vector3 targetAnchor = ladder.StartAnchor.position;

                if (!targetStartAnchor)
                {
                    targetAnchor = ladder.EndAnchor.position;
                }

                // A target strictly to the right faces right; an equal or smaller x faces left
                // (yaw 180).
                bool isRightSide = GetCharacterPosition(targetAnchor).x > m_CharacterTransform.position.x;

                if (isRightSide)
                {
                    m_CharacterTransform.eulerAngles = RIGHT_ROTATION;
                }
                else
                {
                    m_CharacterTransform.eulerAngles = LEFT_ROTATION;
                }
            }
        }

        protected override void OnSwipeTriggered()
        {
            base.OnSwipeTriggered();

            CurrentGameRunMicroGameState.HideInstructionText();
        }

        protected override void OnLastArrowTriggered()
        {
            base.OnLastArrowTriggered();

            // Stops the loops as soon as the last arrow is triggered, before the final climb
            // finishes.
            GameEndedAudio();
        }

        protected void GameEndedAudio()
        {
            // Two separate stop requests, one for each looping sound started in HandleGameEvent.
            GameEventDispatcher.DispatchEvent<SFXAudioEvent>(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = INTRO_AUDIO_EVENT
            });

            GameEventDispatcher.DispatchEvent<SFXAudioEvent>(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = AMBIANCE_AUDIO_EVENT
            });
        }

        private void OnRunFinished()
        {
            m_RunAnimation.Stop();
            // After a climb m_AnchorIndex is even, so this faces the next ladder's start. After
            // the last ladder, GetCurrentLadder is null, so the climb's facing stays.
            RotateCharacter(true);

            // A pending arrow means more ladders remain; no arrow means the top has been reached.
            if (m_LevelController.CurrentArrow.HasValue)
            {
                // Update idle sprite
                m_CharacterSprite.SwitchSprite(IDLE_SPRITE);
            }
            else
            {
                // Do the victory pose
                m_CharacterSprite.gameObject.SetActive(false);

                // The defusing anchor follows the facing left by the last climb: the right
                // rotation uses the right anchor, any other rotation the left one.
                bool isRightRotation = (m_CharacterTransform.eulerAngles == RIGHT_ROTATION);
                Transform activeAnchor;
                if (isRightRotation)
                {
                    activeAnchor = m_CurrentBombRightCharacterAnchor;
                }
                else
                {
                    activeAnchor = m_CurrentBombLeftCharacterAnchor;
                }

                activeAnchor.gameObject.SetActive(true);
                var characterSprite = activeAnchor.GetComponentInChildren<LandanoSprite>();
                characterSprite.SwitchSprite(BATGIRL_DEFUSING_SPRITE);

                // Lower the glow of the particles and emission so that the next animation on target has a better effect
                m_BombParticleSystems = m_CurrentBombArmedVisuals.GetComponentsInChildren<ParticleSystem>(true);

                foreach (var particleSystem in m_BombParticleSystems)
                {
                    particleSystem.transform.Find(GLOW_VISUAL_NAME).gameObject.SetActive(false);

                    var emission = particleSystem.emission;
                    emission.enabled = false;
                }

                m_CurrentBombArmedVisuals.Find(GLOW_VISUAL_NAME).gameObject.SetActive(false);

                GameEventDispatcher
                    .DispatchEvent<SFXAudioEvent>(new SFXAudioEvent
                    {
                        Key = DISARMED_AUDIO_EVENT
                    });

                // Show victory
                m_VictoryPoseTimer = new Timer(0.6f * m_GameContext.TransitionDurationModifier);
                m_VictoryPoseTimer.m_OnDone = ShowVictorySprite;

                m_VictoryPoseTimer.Start();
            }

            OnNextArrowAppear();
        }

        private void ShowVictorySprite()
        {
            // Picks the anchor the same way as OnRunFinished, so it matches the defuse pose while
            // the facing is unchanged.
            bool isRightRotation = (m_CharacterTransform.eulerAngles == RIGHT_ROTATION);
            Transform activeAnchor;
            if (isRightRotation)
            {
                activeAnchor = m_CurrentBombRightCharacterAnchor;
            }
            else
            {
                activeAnchor = m_CurrentBombLeftCharacterAnchor;
            }

            var characterSprite = activeAnchor.GetComponentInChildren<LandanoSprite>();
            characterSprite.SwitchSprite(BATGIRL_VICTORY_SPRITE);

            // Punches the anchor's scale by 0.2 on each axis over 0.4 s, with 7 vibrations and no
            // elasticity.
            activeAnchor.DOPunchScale(CHARACTER_SCALING * Vector3.one, CHARACTER_TRANSITION_TIME, CHARACTER_SCALING_VIBRATO, 0f);
        }

        private void InitializeBombVisuals()
        {
            var levelData = ((StepsUpLevelController)m_LevelController).CurrentLevelData;

            // Asset names are the chosen level's name plus a suffix, so each level variant needs
            // its own armed visuals and two diffusing anchors.
            m_CurrentBombArmedVisuals = m_Visual.GetAsset<Transform>(levelData.LevelName + ARMED_VISUALS_SUFFIX);
            m_BombParticleSystems = m_CurrentBombArmedVisuals.GetComponentsInChildren<ParticleSystem>(true);

            // Re-enables the glow and emission that a previous defuse switched off.
            foreach (var particleSystem in m_BombParticleSystems)
            {
                particleSystem.transform.Find(GLOW_VISUAL_NAME).gameObject.SetActive(true);

                var emission = particleSystem.emission;
                emission.enabled = true;
            }

            m_CurrentBombArmedVisuals.Find(GLOW_VISUAL_NAME).gameObject.SetActive(true);

            m_CurrentBombLeftCharacterAnchor = m_Visual.GetAsset<Transform>(levelData.LevelName + LEFT_DIFFUSION_ANCHOR_SUFFIX);
            m_CurrentBombRightCharacterAnchor = m_Visual.GetAsset<Transform>(levelData.LevelName + RIGHT_DIFFUSION_ANCHOR_SUFFIX);

            // Both anchors start hidden; OnRunFinished shows one of them at the end.
            m_CurrentBombLeftCharacterAnchor.gameObject.SetActive(false);
            m_CurrentBombRightCharacterAnchor.gameObject.SetActive(false);
        }

        private Vector3 GetCharacterPosition(Vector2 targetPosition)
        {
            // Keeps the character's z and takes x and y from the target. An anchor's Vector3
            // position passed in loses its z.
            Vector3 characterPosition = m_CharacterTransform.position;
            characterPosition.x = targetPosition.x;
            characterPosition.y = targetPosition.y;

            return characterPosition;
        }

        private void HandleGameEvent(BaseGameEvent eventData)
        {
            // Hack to make sure these audio plays during the intro visuals, not when starting the minigame after it's done
            if (eventData.Key == "TRANSITION_OUT_BEGIN_EVENT")
            {
                GameEventDispatcher.DispatchEvent<SFXAudioEvent>(new SFXAudioEvent
                {
                    Key = INTRO_AUDIO_EVENT
                });

                GameEventDispatcher.DispatchEvent<SFXAudioEvent>(new SFXAudioEvent
                {
                    Key = AMBIANCE_AUDIO_EVENT
                });
            }
        }

        #endregion
    }
}
