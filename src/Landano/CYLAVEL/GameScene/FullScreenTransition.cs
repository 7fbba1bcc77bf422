/*
 * Runs full-screen transitions between the menu, micro games and speed-up ("faster") moments. A
 * camera renders into a temporary render texture, and that texture is revealed or hidden on a quad
 * through a gradient mask driven by Playable timelines. Public Show methods build an
 * eTransitionSettings flag set for ShowTransition, which swaps win/fail art and calls
 * PlayTransition. PlayTransition picks the mask, enables capture and starts a timeline whose
 * pooled Timer later calls OnShowAnimationDone or OnHideAnimationDone. Hide methods go through
 * AnimateOut and TransitionOut to the fade-out. m_CurrentSettings carries the choice of the last
 * ShowTransition into every later step, and the faster path uses a second camera, quad and
 * texture.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Playables;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.MicroGames;
using Landano.CYLAVEL.CYLAVELExtentions;
using Landano.CYLAVEL.ComicBookSystem;

namespace Landano.CYLAVEL.GameScene
{
    public class FullScreenTransition : MonoBehaviour
    {
        public const string ON_TRANSITION_DONE_EVENT= "ON_TRANSITION_DONE_EVENT";
        public const string TRANSITION_OUT_BEGIN_EVENT = "TRANSITION_OUT_BEGIN_EVENT";
        #region Nested classes and enums
        /// <summary>
        /// Bits start at 1 &lt;&lt; 0, so NONE is a real set bit rather than zero; every set built
        /// here starts from NONE, while default(eTransitionSettings) is 0 and has no flag at all.
        /// </summary>
        [System.Flags]
        public enum eTransitionSettings
        {
            NONE = 1 << 0,
            SHOW_CHARACTER = 1 << 1,
            CHANGE_CHARACTER_SPRITE = 1 << 2,
            HAS_WON = 1 << 3,
            DIFFICULTY_INCREASING = 1 << 4,
            SHOW_COMIC_BOOK_OPENING = 1 << 5,
            SHOW_INTRO = 1 << 6
        }

        public enum eTransitionType
        {
            GRADIENT_MASK_FADE_IN = 0,
            GRADIENT_MASK_FADE_OUT
        }
        #endregion

        #region Constants
        private const string FASTER_VO_EVENT = "FASTER_VO_EVENT";
        private const string ON_FASTER_MUSIC_START = "ON_FASTER_MUSIC_START";

        private const string IG_SFX_NEW_GAME = "NEW_MICRO_GAME";
        private const string IG_SFX_HEART_LOSS = "TRANSITION_HEART_LOST";
        private const string IG_MUSIC_REGULAR_FASTER_SPEED_EVENT = "IG_MUSIC_REGULAR_FASTER_SPEED_EVENT";
        private const string IG_MUSIC_FASTER_NORMAL_SPEED_EVENT = "IG_MUSIC_FASTER_NORMAL_SPEED_EVENT";
        private const string IG_MUSIC_FASTER_FASTER_SPEED_EVENT = "IG_MUSIC_FASTER_FASTER_SPEED_EVENT";

        /// <summary>
        /// Keys are speed-up levels passed to ShowFasterTransition. A level with no entry (for
        /// example 2 or 3) dispatches only the default ON_FASTER_MUSIC_START sound.
        /// </summary>
        private readonly Dictionary<int, string> AUDIO_EVENT_ON_FASTER_TRANSITION = new Dictionary<int, string>() {
            { 1, IG_MUSIC_REGULAR_FASTER_SPEED_EVENT },
            { 4, IG_MUSIC_FASTER_NORMAL_SPEED_EVENT },
            { 5, IG_MUSIC_FASTER_FASTER_SPEED_EVENT }
        };

        /// <summary>
        /// ShowTransition indexes this table with [], so any character shown with
        /// CHANGE_CHARACTER_SPRITE must have an entry here or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<eCharacterName, string> CHARACTER_NAME_TO_SPRITE = new Dictionary<eCharacterName, string>()
        {
            {eCharacterName.BAT_GIRL, "Payoff_BG"},
            {eCharacterName.WONDER_WOMAN, "Payoff_WW"},
            {eCharacterName.ZATANNA, "Payoff_Z"},
            {eCharacterName.BUMBLEBEE, "Payoff_BB"},
            {eCharacterName.GREEN_LANTERN, "Payoff_GL"},
            {eCharacterName.SUPER_GIRL, "Payoff_SG"}
        };

        /// <summary>
        /// Same precondition as the win table: looked up with [] whenever a micro game transition
        /// is a loss.
        /// </summary>
        private readonly Dictionary<eCharacterName, string> CHARACTER_NAME_TO_FAIL_SPRITE = new Dictionary<eCharacterName, string>()
        {
            {eCharacterName.BAT_GIRL, "PayoffFail_BG"},
            {eCharacterName.WONDER_WOMAN, "PayoffFail_WW"},
            {eCharacterName.ZATANNA, "PayoffFail_Z"},
            {eCharacterName.BUMBLEBEE, "PayoffFail_BB"},
            {eCharacterName.GREEN_LANTERN, "PayoffFail_GL"},
            {eCharacterName.SUPER_GIRL, "PayoffFail_SG"}
        };

        private const string WIN_BG_KEY = "bg_Win";
        private const string FAIL_BG_KEY = "bg_Fail";
        /// <summary>
        /// Filled with each ray sprite's GameObject name, so an object named Ray1 switches to the
        /// key Ray1_Win.
        /// </summary>
        private const string RAY_SPRITE_WIN_FORMAT = "{0}_Win";
        private const string RAY_SPRITE_FAIL_FORMAT = "{0}_Fail";
        private const string MAIN_MENU_TRANSITION_GRADIENT = "Circle";
        
        /// <summary>
        /// Combined with a random number in ShowMenuToGameTransition. Random.Range(int, int)
        /// excludes its maximum, hence the + 1 there, giving keys LOAD_FUNNY_1 through
        /// LOAD_FUNNY_8.
        /// </summary>
        private const string LOADING_TEXT_PREFIX = "LOAD_FUNNY_";
        private const int MIN_LOADING_TEXT_NUMBER = 1;
        private const int MAX_LOADING_TEXT_NUMBER = 8;

        private const string CHARACTER_SHADOW_SPRITE_KEY_FORMAT = "{0}_Shadow";

        private const string BONUS_STARS_TEXT_FORMAT = "+{0}";
        private const float STAR_INCREASE_ANIMATION_TIME = 0.7f;

        /// <summary>
        /// AnimateOut keeps (1 - 0.33) of the hide duration for the payoff animation. TransitionOut
        /// then uses 0.33 of that remainder, not of the original duration, for the mask fade. With
        /// 3s this gives 2.01s followed by about 0.66s.
        /// </summary>
        public const float RATIO_OF_TRANSITION_ANIMATION = 0.33f;
        /// <summary>
        /// ShowFasterTransition splits its duration in half. With 2s, the payoff hides over 1s, the
        /// faster animation starts after 1 * 0.75 = 0.75s and also runs for 1s.
        /// </summary>
        private const float FASTER_ANIMATION_RATIO = 0.5f;
        private const float FASTER_ANIMATION_START_RATIO = 0.75f;
        private const float MUSIC_TRANSITION_FADE_DURATION = 0.5f;
        #endregion

        #region Private member variables
        // All the references to the graphical components inside the prefabs
        [Header("Transition")]
        [SerializeField]
        private List<Texture> m_TransitionGradients;
        [SerializeField]
        private Camera m_Camera;
        [SerializeField]
        private Renderer m_CaptureQuad;
        [SerializeField]
        private PlayableDirector m_Director;
        [SerializeField]
        private PlayableAsset m_FadeTimelineIn;
        [SerializeField]
        private PlayableAsset m_FadeTimelineOut;
        [SerializeField]
        private PlayableAsset m_GradientTimelineIn;
        [SerializeField]
        private PlayableAsset m_GradientTimelineOut;

        [SerializeField]
        private GameObject m_CharacterPanel;
        [SerializeField]
        private GameObject m_InfoPanel;
        [SerializeField]
        private AnchoredContentPanel m_InfoPanelLarge;
        [SerializeField]
        private AnchoredContentPanel m_InfoPanelSmall;
        [SerializeField]
        private List<LandanoSprite> m_BackgroundSprites;
        [SerializeField]
        private List<LandanoSprite> m_RaySprites;

        [Header("Panels")]
        [SerializeField]
        private ComicBookJuiceBar m_JuiceBarPanel;
        [SerializeField]
        private PlayerLivesVisual m_PlayerLivesVisuals;
        [SerializeField]
        private LandanoSprite m_CharacterSprite;
        [SerializeField]
        private LandanoSprite m_CharacterSpriteShadow;
        [SerializeField]
        private StarCounter m_StarCounter;
        [SerializeField]
        private TextMesh m_BonusStarsText;

        [Header("Payoff animations")]
        [SerializeField]
        protected PlayableDirector m_InDirector;
        [SerializeField]
        protected PlayableAsset m_AnimateInPlayable;
        [SerializeField]
        protected PlayableDirector m_OutDirector;
        [SerializeField]
        protected PlayableAsset m_AnimateOutPlayable;
        [SerializeField]
        protected PlayableAsset m_FailTransitionPlayable;

        [Header("Faster")]
        [SerializeField]
        private Camera m_FasterCamera;
        [SerializeField]
        protected Renderer m_FasterCaptureQuad;
        [SerializeField]
        private PlayableDirector m_FasterGradientDirector;
        [SerializeField]
        protected PlayableDirector m_FasterDirector;
        [SerializeField]
        protected PlayableAsset m_FasterPlayable;
        [SerializeField]
        protected TimelineUIPanel m_FasterUIPanel;

        [Header("Intro")]
        [SerializeField]
        protected GameObject m_IntroAnchor;
        [SerializeField]
        protected PlayableDirector m_IntroDirector;

        [Header("New Comic Book")]
        [SerializeField]
        protected GameObject m_NewComicBookPanel;
        [SerializeField]
        protected PlayableDirector m_NewComicBookDirector;
        [SerializeField]
        protected LandanoSprite m_ComicBookVisual;
        [SerializeField]
        protected GameObject m_NewComicPopupAnchor;
        [SerializeField]
        protected LocalizedText m_NewComicText;

        [Header("Loading Timelines")]
        [SerializeField]
        protected GameObject m_LoadingPanel;
        [SerializeField]
        protected PlayableDirector m_LoadingOutroTimeline;
        [SerializeField]
        protected PlayableDirector m_NewComicOutroTimeline;
        [SerializeField]
        protected LocalizedText m_LoadingText;

        [Header("Utilities")]
        [SerializeField]
        protected MeshRenderer m_FullScreenWhiteQuad;

        /// <summary>
        /// Temporary textures from RenderTexture.GetTemporary; they stay null until first needed
        /// and are released in CleanUpRenderTexture.
        /// </summary>
        private RenderTexture m_RenderTexture;
        private RenderTexture m_FasterRenderTexture;
        /// <summary>
        /// Pool handed out by GetTimer and ticked in Update; a timer is reused once it is no longer
        /// started, so the list only grows to the highest number of timers running at once.
        /// </summary>
        private List<Timer> m_Timers = new List<Timer>();
        private PlayableAsset m_ShowTimeline;
        /// <summary>
        /// Scale applied to Screen.width/height when the capture textures are allocated; 1 means
        /// native resolution.
        /// </summary>
        private float m_ScreenSizeMultiplier = 1;
        private bool m_IsCapturing = false;
        private bool m_IsCapturingFaster = false;
        /// <summary>
        /// Written only by ShowTransition and read by IntroDuration, the Hide methods, the heart
        /// methods and the timeline callbacks. The direct PlayTransition call in
        /// ShowFinalPayoffTransition leaves it as the previous transition set it.
        /// </summary>
        private eTransitionSettings m_CurrentSettings;
        private int m_EarnedStarsInPrevious = 0;
        /// <summary>
        /// Set by AnimateOut and read later by TransitionOut, which may run from a timer callback
        /// after AnimateOut has returned.
        /// </summary>
        private float m_TransitionOutDuration = 1.0f;
        /// <summary>
        /// Index of the next gradient used when no mask key is given. It starts on the texture
        /// named Circle and wraps around the list.
        /// </summary>
        private int m_CutAwayIndex = 0;
        private float m_FasterAnimationDuration = 1.0f;
        /// <summary>
        /// Drives the music volume dip in Update for the level 4 speed-up; its callback is assigned
        /// in ShowFasterTransition.
        /// </summary>
        private Timer m_MusicFadeTimer = new Timer(MUSIC_TRANSITION_FADE_DURATION, false);
        /// <summary>
        /// Music volume saved before the dip so OnFadeMusicTransitionDone can restore it.
        /// </summary>
        private float m_MusicCachedVolume = 1.0f;

        /// <summary>
        /// Length of whichever opening timeline OnShowAnimationDone will play for the current
        /// settings: the comic book opening when that flag is set, otherwise the intro.
        /// </summary>
        public float IntroDuration
        {
            get
            {
                if (m_CurrentSettings.HasFlag(eTransitionSettings.SHOW_COMIC_BOOK_OPENING))
                {
                    return (float)m_NewComicBookDirector.duration;
                }
                return (float)m_IntroDirector.duration;
            }
        }

        #endregion
        #region Unity Lifecycle
        /// <summary>
        /// Awake prepares the gradient rotation start and refreshes the new comic text before any
        /// transition is requested.
        /// </summary>
        protected void Awake()
        {
            //Find in which index the circle gradient is so we can use that one first during menu -> game transitions
            m_CutAwayIndex = m_TransitionGradients.FindIndex(x => x.name == MAIN_MENU_TRANSITION_GRADIENT);
            if (m_CutAwayIndex < 0)
            {
                m_CutAwayIndex = 0;
            }

            m_NewComicText.RefreshText();
        }

        /// <summary>
        /// Sizes both capture quads to fill the orthographic GUI camera's view: height is 2 *
        /// orthographicSize and width is that times aspect. Size 5 at 16:9 gives 10 by about 17.78.
        /// Both quads stay hidden until capture is enabled.
        /// </summary>
        private void Start()
        {
            Camera guiCamera = CameraManager.Instance.GUICamera;
            float size = guiCamera.orthographicSize * 2;
            m_CaptureQuad.transform.localPosition = new Vector3(0, 0, 0);
            m_CaptureQuad.transform.localScale = new Vector3(size * guiCamera.aspect, size, 1);
            m_CaptureQuad.enabled = false;

            m_FasterCaptureQuad.transform.localPosition = new Vector3(0, 0, 0);
            m_FasterCaptureQuad.transform.localScale = new Vector3(size * guiCamera.aspect, size, 1);
            m_FasterCaptureQuad.enabled = false;

            m_NewComicBookPanel.SetActive(false);
            m_LoadingPanel.SetActive(false);
        }

        /// <summary>
        /// Ticks every pooled timer each frame; their callbacks drive the whole transition
        /// sequence.
        /// </summary>
        protected void Update()
        {
            if (m_Timers != null)
            {
                for (int i = 0; i < m_Timers.Count; i++)
                {
                    if (m_Timers[i] != null)
                    {
                        m_Timers[i].Update();
                    }
                }
            }

            // While the fade timer runs, volume = cached * (1 - Ratio), applied each frame through
            // ResetVolume. A cached 0.8 at Ratio 0.25 gives 0.6.
            if (m_MusicFadeTimer != null && m_MusicFadeTimer.IsStarted)
            {
                AudioManager.Instance.MusicVolume = m_MusicCachedVolume * (1 - m_MusicFadeTimer.Ratio);
                AudioManager.Instance.ResetVolume();
                m_MusicFadeTimer.Update();
            }
        }

        /// <summary>
        /// Returns the temporary render textures to Unity's pool when this object goes away.
        /// </summary>
        protected void OnDestroy()
        {
            CleanUpRenderTexture();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Called from PlayTransition on every transition. The texture is only allocated once, and
        /// the camera stays disabled and writes into it once EnableCapture turns it on.
        /// </summary>
        public void Init()
        {
            InitializeMainRenderTexture();

            m_Camera.enabled = false;
            m_Camera.aspect = CameraManager.Instance.GUICamera.aspect;
            m_Camera.targetTexture = m_RenderTexture;

            InitializeStarCounter();
        }

        /// <summary>
        /// Menu-to-game transitions always count as a win and carry exactly one of
        /// SHOW_COMIC_BOOK_OPENING (a newly selected game) or SHOW_INTRO. OnShowAnimationDone and
        /// AnimateOut branch on that choice.
        /// </summary>
        public void ShowMenuToGameTransition(float duration, MicroGameData currentMicroGame, bool isNewlySelected)
        {
            m_LoadingText.SetKey(LOADING_TEXT_PREFIX + UnityEngine.Random.Range(MIN_LOADING_TEXT_NUMBER, MAX_LOADING_TEXT_NUMBER + 1));
            m_JuiceBarPanel.HideImmediate();
            m_JuiceBarPanel.Initialize();
            // White backdrop stays on until TransitionOut, or until HideMenuToGameTransition
            // reaches the comic book branch.
            m_FullScreenWhiteQuad.enabled = true;

            eTransitionSettings settings = eTransitionSettings.NONE;
            settings = settings | eTransitionSettings.HAS_WON;
            if (isNewlySelected)
            {
                settings = settings | eTransitionSettings.SHOW_COMIC_BOOK_OPENING;
                m_ComicBookVisual.SwitchSprite(currentMicroGame.ComicBookSpriteKey);
                m_NewComicPopupAnchor.SetActive(isNewlySelected);
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = IG_SFX_NEW_GAME });
            }
            else
            {
                settings = settings | eTransitionSettings.SHOW_INTRO;
            }

            ShowTransition(duration, eTransitionType.GRADIENT_MASK_FADE_IN, settings);
        }

        /// <summary>
        /// Starts the loading outro timeline for whichever opening was chosen and sets up the
        /// hearts from the run context. The mask fade-out itself happens later through AnimateOut.
        /// </summary>
        public void HideMenuToGameTransition()
        {
            GameRunContext runContext = SceneServiceLocator.Instance.GetService<GameRunContext>();
            m_PlayerLivesVisuals.SetNumHearts(runContext.LivesLeft);
            m_PlayerLivesVisuals.Initialize();
           
            m_LoadingPanel.SetActive(true);
            if (m_CurrentSettings.HasFlag(eTransitionSettings.SHOW_COMIC_BOOK_OPENING))
            {
                m_NewComicBookPanel.SetActive(true);
                m_FullScreenWhiteQuad.enabled = false;
                m_NewComicOutroTimeline.initialTime = 0;
                m_NewComicOutroTimeline.Play();
            }
            else if(m_CurrentSettings.HasFlag(eTransitionSettings.SHOW_INTRO))
            {
                m_IntroAnchor.SetActive(true);

                m_LoadingOutroTimeline.initialTime = 0;
                m_LoadingOutroTimeline.Play();
            }
        }

        /// <summary>
        /// A delta of zero or more counts as a win, so a game that costs no life shows the win
        /// background, character pose and bonus stars.
        /// </summary>
        public void ShowMicroGameTransition(float duration, MicroGameData previousGame, int deltaLives)
        {
            eTransitionSettings settings = eTransitionSettings.NONE;
            settings = settings | eTransitionSettings.SHOW_CHARACTER;
            settings = settings | eTransitionSettings.CHANGE_CHARACTER_SPRITE;

            eCharacterName characterName = previousGame.CharacterName;
            if (deltaLives >= 0)
            {
                settings = settings | eTransitionSettings.HAS_WON;
            }

            ShowTransition(duration, eTransitionType.GRADIENT_MASK_FADE_IN, settings, characterName);
        }

        /// <summary>
        /// The mask fade-out follows from AnimateOut's chain after the payoff animation rewinds.
        /// </summary>
        public void HideMicroGameTransition(float duration)
        {
            AnimateOut(duration);
        }

        /// <summary>
        /// Fades in over 0.5s with the next rotating gradient and no run info panels. It bypasses
        /// ShowTransition, so sprites and m_CurrentSettings stay as the previous transition left
        /// them, and OnShowAnimationDone branches on those older flags.
        /// </summary>
        public void ShowFinalPayoffTransition()
        {
            PlayTransition(0.5f, eTransitionType.GRADIENT_MASK_FADE_IN, null, false);
            m_IntroAnchor.SetActive(false);
        }

        /// <summary>
        /// The first half of the duration hides the current payoff while a second camera captures
        /// into its own quad. The faster quad is set to _Ratio 1 and full alpha, and its gradient
        /// director is posed at the start of the out timeline. Capture for faster is enabled after
        /// HideMicroGameTransition, so when the hide duration is positive, the later TransitionOut
        /// and OnHideAnimationDone see m_IsCapturingFaster and leave both transition events to
        /// TransitionOutFaster and OnFasterTimelineDone. With a zero duration, TransitionOut runs
        /// before the flag is set.
        /// </summary>
        public void ShowFasterTransition(float duration, int level)
        {
            m_JuiceBarPanel.CompleteTimer();

            float halfDuration = duration * FASTER_ANIMATION_RATIO;
            HideMicroGameTransition(halfDuration);

            InitializeFasterRenderTexture();
            m_FasterCaptureQuad.sharedMaterial.SetFloat("_Ratio", 1f);
            Color captureQuadColor = m_FasterCaptureQuad.sharedMaterial.color;
            captureQuadColor.a = 1;
            m_FasterCaptureQuad.sharedMaterial.color = captureQuadColor;
            m_FasterGradientDirector.playableAsset = m_GradientTimelineOut;
            m_FasterGradientDirector.time = 0;
            m_FasterGradientDirector.Evaluate();
            EnableCaptureForFaster();

            m_FasterAnimationDuration = duration * FASTER_ANIMATION_RATIO;

            // Requested after HideMicroGameTransition's timer has started, so GetTimer cannot hand
            // back that same timer.
            Timer timer = GetTimer();
            timer.m_OnDone = StartFasterAnimation;
            timer.Start(halfDuration * FASTER_ANIMATION_START_RATIO);

            bool playDefaultSFX = true;
            string audioKey = null;
            // Level 4 dims the music first and switches tracks in OnFadeMusicTransitionDone.
            // Levels 1 and 5 switch tracks immediately and also play the default sound.
            if (AUDIO_EVENT_ON_FASTER_TRANSITION.TryGetValue(level, out audioKey))
            {
                if (audioKey == IG_MUSIC_FASTER_NORMAL_SPEED_EVENT)
                {
                    playDefaultSFX = false;
                    m_MusicCachedVolume = AudioManager.Instance.MusicVolume;
                    m_MusicFadeTimer.Start();
                    // Assigned after Start, which still takes effect because the timer only
                    // completes in a later Update.
                    m_MusicFadeTimer.m_OnDone = OnFadeMusicTransitionDone;
                }
                else
                {
                    GameEventDispatcher.DispatchEvent(new MusicAudioEvent { Key = audioKey});
                }
            }

            if (playDefaultSFX)
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = ON_FASTER_MUSIC_START });
            }
        }

        /// <summary>
        /// Clears its own callback so a later reuse of the fade timer does not repeat it. It
        /// restores the saved volume before dispatching the faster music event.
        /// </summary>
        private void OnFadeMusicTransitionDone()
        {
            m_MusicFadeTimer.m_OnDone = null;

            AudioManager.Instance.MusicVolume = m_MusicCachedVolume;
            AudioManager.Instance.ResetVolume();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = ON_FASTER_MUSIC_START });
            GameEventDispatcher.DispatchEvent(new MusicAudioEvent { Key = IG_MUSIC_FASTER_NORMAL_SPEED_EVENT});
        }

        /// <summary>
        /// Runs 0.75 of the half duration after ShowFasterTransition, overlapping the end of the
        /// payoff hide.
        /// </summary>
        private void StartFasterAnimation()
        {
            GameEventDispatcher.DispatchEvent(new VOAudioEvent { Key = FASTER_VO_EVENT });
            PlayTimeline(m_FasterDirector, m_FasterPlayable, m_FasterAnimationDuration);
        }

        /// <summary>
        /// Sends TRANSITION_OUT_BEGIN_EVENT itself because TransitionOut skips it while faster
        /// capture is active. The gradient fade ends in OnFasterTimelineDone.
        /// </summary>
        public void TransitionOutFaster(float duration)
        {
            GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = TRANSITION_OUT_BEGIN_EVENT });
            PlayTimeline(m_FasterGradientDirector, m_GradientTimelineOut, duration, false, OnFasterTimelineDone);
        }

        public void HideTransition(float duration)
        {
            AnimateOut(duration);
        }

        /// <summary>
        /// Fields are nulled so the next Init or InitializeFasterRenderTexture allocates fresh
        /// textures.
        /// </summary>
        public void CleanUpRenderTexture()
        {
            if (m_RenderTexture != null)
            {
                RenderTexture.ReleaseTemporary(m_RenderTexture);
                m_RenderTexture = null;
            }

            if (m_FasterRenderTexture != null)
            {
                RenderTexture.ReleaseTemporary(m_FasterRenderTexture);
                m_FasterRenderTexture = null;
            }
        }

        /// <summary>
        /// Only an active juice bar is animated; LayoutRunInfoPanels uses the same activeSelf check
        /// to choose the large or small info layout.
        /// </summary>
        public void HideComicBookJuiceBar(float duration)
        {
            if (m_JuiceBarPanel.gameObject.activeSelf)
            {
                m_JuiceBarPanel.Hide(duration);
            }
        }

        public void ShowComicBookJuiceBar(float duration)
        {
            if (m_JuiceBarPanel.gameObject.activeSelf)
            {
                m_JuiceBarPanel.Show(duration);
            }
        }

        /// <summary>
        /// Shows the star total before the last game, then animates up by the stars earned in it. A
        /// total of 12 with 3 from the last game starts at 9 and counts to 12 over 0.7s. Without a
        /// run context, nothing changes.
        /// </summary>
        public void ShowStarSequence()
        {
            GameRunContext runContext = SceneServiceLocator.Instance.GetService<GameRunContext>();
            int earnedInLast = 0;
            if (runContext != null)
            {
                earnedInLast = runContext.StarsEarnedInLastMicroGame;
                m_StarCounter.Initialize(runContext.StarsEarned - earnedInLast);
            }

            if (earnedInLast > 0)
            {
                m_StarCounter.IncrementCounter(earnedInLast, STAR_INCREASE_ANIMATION_TIME);
            }
        }

        /// <summary>
        /// Only on a loss: plays a one-heart removal animation, then sets the count to the lives
        /// left.
        /// </summary>
        public void ShowHeartSequence()
        {
            GameRunContext runContext = SceneServiceLocator.Instance.GetService<GameRunContext>();
            if (!m_CurrentSettings.HasFlag(eTransitionSettings.HAS_WON))
            {
                m_PlayerLivesVisuals.PlayHeartAnimation(-1, 0.5f);
                m_PlayerLivesVisuals.SetNumHearts(runContext.LivesLeft);
            }
        }

        public void PlaySFX(string sfxKey)
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = sfxKey });
        }

        /// <summary>
        /// Heart loss sound only when the current transition is not a win.
        /// </summary>
        public void PlayHeartLosingSFX()
        {
            if (!m_CurrentSettings.HasFlag(eTransitionSettings.HAS_WON))
            {
                PlaySFX(IG_SFX_HEART_LOSS);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Sets the counter to the total before the last game, matching the starting value
        /// ShowStarSequence animates from.
        /// </summary>
        protected void InitializeStarCounter()
        {
            GameRunContext runContext = SceneServiceLocator.Instance.GetService<GameRunContext>();
            int earnedInLast = 0;
            if (runContext != null)
            {
                earnedInLast = runContext.StarsEarnedInLastMicroGame;
                m_StarCounter.Initialize(runContext.StarsEarned - earnedInLast);
            }
        }

        /// <summary>
        /// Builds the visuals for a transition from the flags, then stores those flags for later
        /// steps. ResetTimelines runs first so the in and out payoff directors are posed before
        /// anything is shown.
        /// </summary>
        private void ShowTransition(float duration, eTransitionType type, eTransitionSettings settings = default(eTransitionSettings), eCharacterName character = eCharacterName.BAT_GIRL, string gradientMaskKey = null)
        {
            ResetTimelines();

            m_CurrentSettings = settings;

            bool showCharacter = m_CurrentSettings.HasFlag(eTransitionSettings.SHOW_CHARACTER);

            bool hasWon = m_CurrentSettings.HasFlag(eTransitionSettings.HAS_WON);
            string backgroundKey = hasWon ? WIN_BG_KEY : FAIL_BG_KEY;

            foreach (LandanoSprite backgroundSprite in m_BackgroundSprites)
            {
                backgroundSprite.SwitchSprite(backgroundKey);
            }
            string raySpriteKeyFormat = hasWon ? RAY_SPRITE_WIN_FORMAT : RAY_SPRITE_FAIL_FORMAT;
            foreach (LandanoSprite raySprite in m_RaySprites)
            {
                // Each ray sprite picks a key from its own GameObject name plus _Win or _Fail.
                raySprite.SwitchSprite(string.Format(raySpriteKeyFormat, raySprite.gameObject.name));
            }

            m_CharacterSprite.gameObject.SetActive(showCharacter);
            m_CharacterSpriteShadow.gameObject.SetActive(showCharacter);
            // Without this flag, for example on menu transitions, the character tables are not
            // consulted and the default BAT_GIRL argument is never looked up.
            if (m_CurrentSettings.HasFlag(eTransitionSettings.CHANGE_CHARACTER_SPRITE))
            {
                string spriteKey = string.Empty;
                if (hasWon)
                {
                    spriteKey = CHARACTER_NAME_TO_SPRITE[character];
                }
                else
                {
                    spriteKey = CHARACTER_NAME_TO_FAIL_SPRITE[character];
                }

                m_CharacterSprite.SwitchSprite(spriteKey);
                // The shadow key extends the chosen sprite key, so Payoff_WW becomes
                // Payoff_WW_Shadow.
                m_CharacterSpriteShadow.SwitchSprite(string.Format(CHARACTER_SHADOW_SPRITE_KEY_FORMAT, spriteKey));
            }

            SetStarVisuals(hasWon);

            // showCharacter doubles as the showVisuals flag, so run info panels appear only on
            // transitions that show a character.
            PlayTransition(duration, type, gradientMaskKey, showCharacter);
        }

        /// <summary>
        /// Shared by the fade-in and fade-out. It sets the mask material's start state, picks the
        /// timeline and mask texture, turns capture on and schedules the matching completion
        /// callback.
        /// </summary>
        private void PlayTransition(float duration, eTransitionType type, string gradientMaskKey = null, bool showVisuals = true)
        {
            Init();

            bool isShowing = true;

            switch (type)
            {
                // Fade-in starts the mask at _Ratio 0 with full alpha and hides the opening
                // panels, which OnShowAnimationDone may turn back on.
                case eTransitionType.GRADIENT_MASK_FADE_IN:
                    m_CaptureQuad.sharedMaterial.SetFloat("_Ratio", 0);
                    Color captureQuadColor = m_CaptureQuad.sharedMaterial.color;
                    captureQuadColor.a = 1;
                    m_CaptureQuad.sharedMaterial.color = captureQuadColor;
                    m_ShowTimeline = m_GradientTimelineIn;
                    m_NewComicBookPanel.SetActive(false);
                    m_IntroAnchor.SetActive(false);
                    m_LoadingPanel.SetActive(false);
                    isShowing = true;
                    break;

                // Fade-out starts the mask at _Ratio 1, the opposite end from the fade-in.
                case eTransitionType.GRADIENT_MASK_FADE_OUT:
                    m_CaptureQuad.sharedMaterial.SetFloat("_Ratio", 1);
                    captureQuadColor = m_CaptureQuad.sharedMaterial.color;
                    captureQuadColor.a = 1;
                    m_CaptureQuad.sharedMaterial.color = captureQuadColor;
                    m_ShowTimeline = m_GradientTimelineOut;
                    isShowing = false;
                    break;
            }

            Texture maskTexture = null;
            // Showing without a key takes the next gradient in rotation and advances the index.
            // With 3 gradients and index 2, texture 2 is used and the index wraps to 0.
            if (isShowing && string.IsNullOrEmpty(gradientMaskKey))
            {
                maskTexture = m_TransitionGradients[m_CutAwayIndex];
                ++m_CutAwayIndex;
                if (m_CutAwayIndex >= m_TransitionGradients.Count)
                {
                    m_CutAwayIndex = 0;
                }
            }
            else
            {
                // With a null key, as TransitionOut passes, Find matches no named texture and
                // returns null. The mask set by the preceding fade-in is then kept for the
                // fade-out.
                maskTexture = m_TransitionGradients.Find(x => x.name == gradientMaskKey);
            }

            if (maskTexture != null)
            {
                m_CaptureQuad.sharedMaterial.SetTexture("_MaskTex", maskTexture);
            }

            EnableCapture();

            // Run info panels are laid out only when showing and showVisuals is set; a fade-out
            // passes isShowing false and hides them.
            bool isShowingRunInfos = showVisuals && isShowing;
            LayoutRunInfoPanels(isShowingRunInfos);

            Timer.OnDone onDoneDelegate = null;
            if (isShowing)
            {
                onDoneDelegate = OnShowAnimationDone;
            }
            else
            {
                onDoneDelegate = OnHideAnimationDone;
            }

            PlayTimeline(m_Director, m_ShowTimeline, duration, false, onDoneDelegate);
        }
        
        /// <summary>
        /// Runs after the payoff animation has rewound, or right away for intro and comic
        /// transitions. It rewinds the out director to time 0, then fades the mask out over the
        /// shorter portion from RATIO_OF_TRANSITION_ANIMATION.
        /// </summary>
        private void TransitionOut()
        {
            if (!m_IsCapturingFaster)
            {
                GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = TRANSITION_OUT_BEGIN_EVENT });
            }
            m_FullScreenWhiteQuad.enabled = false;
            m_OutDirector.Stop();
            m_OutDirector.time = 0;
            m_OutDirector.Evaluate();
            bool showVisuals = m_CurrentSettings.HasFlag(eTransitionSettings.SHOW_CHARACTER);
            PlayTransition(m_TransitionOutDuration * RATIO_OF_TRANSITION_ANIMATION, eTransitionType.GRADIENT_MASK_FADE_OUT, null, showVisuals);
        }

        /// <summary>
        /// Plays the payoff entrance from its start; reached only when no intro or comic opening
        /// was requested.
        /// </summary>
        private void AnimateIn()
        {
            m_InDirector.initialTime = 0;
            m_InDirector.Play(m_AnimateInPlayable);
        }

        /// <summary>
        /// With 1.5s, about 1.005s goes to the payoff rewind and the juice bar hide, and
        /// TransitionOut then fades over about 0.33s. Intro and comic transitions never played the
        /// payoff animation, so they go straight to TransitionOut.
        /// </summary>
        private void AnimateOut(float duration)
        {
            m_TransitionOutDuration = duration * (1f - RATIO_OF_TRANSITION_ANIMATION);
            SetStarVisuals(false);
            HideComicBookJuiceBar(m_TransitionOutDuration);

            if (m_CurrentSettings.HasFlag(eTransitionSettings.SHOW_INTRO) || m_CurrentSettings.HasFlag(eTransitionSettings.SHOW_COMIC_BOOK_OPENING))
            {
                TransitionOut();
            }
            else
            {
                // Played backwards, from the end where ResetTimelines posed it, with TransitionOut
                // as the completion callback.
                PlayTimeline(m_OutDirector, m_AnimateOutPlayable, m_TransitionOutDuration, true, TransitionOut);
            }
        }

        /// <summary>
        /// A positive duration schedules OnDone on a pooled timer. A zero or negative duration
        /// calls it at once, so the callback runs before the caller's next line.
        /// </summary>
        private void PlayTimeline(PlayableDirector director, PlayableAsset timeline, float duration, bool playBackwards = false, Timer.OnDone OnDone = null)
        {
            DCUtilities.PlayTimeline(director, timeline, duration, playBackwards);

            if (duration > 0)
            {
                Timer timer = GetTimer();
                timer.m_OnDone = OnDone;
                timer.Start(duration);
            }
            else
            {
                if (OnDone != null)
                {
                    OnDone();
                }
            }
        }

        /// <summary>
        /// Returns the first pooled timer that is not started, or adds a new one. A timer counts as
        /// taken only once started, so callers must Start it before asking for another.
        /// </summary>
        private Timer GetTimer()
        {
            Timer found = null;
            for (int i = 0; i < m_Timers.Count; i++)
            {
                if (m_Timers[i] != null && !m_Timers[i].IsStarted)
                {
                    found = m_Timers[i];
                    break;
                }
            }

            if (found == null)
            {
                found = new Timer(0f, false);
                m_Timers.Add(found);
            }

            return found;
        }

        /// <summary>
        /// Stars earned in the last game are read from the run context. The bonus text is rewritten
        /// only when that count is above zero.
        /// </summary>
        private void SetStarVisuals(bool show)
        {
            m_BonusStarsText.gameObject.SetActive(show);
            m_EarnedStarsInPrevious = 0;
            if (show)
            {
                GameRunContext runContext = SceneServiceLocator.Instance.GetService<GameRunContext>();
                if (runContext != null)
                {
                    m_EarnedStarsInPrevious = runContext.StarsEarnedInLastMicroGame;
                }

                if (m_EarnedStarsInPrevious > 0)
                {
                    m_BonusStarsText.text = string.Format(BONUS_STARS_TEXT_FORMAT, m_EarnedStarsInPrevious);
                }
            }
        }

        private void InitializeMainRenderTexture()
        {
            InitRenderTexture(ref m_RenderTexture, m_CaptureQuad);
        }

        private void InitializeFasterRenderTexture()
        {
            InitRenderTexture(ref m_FasterRenderTexture, m_FasterCaptureQuad);

            m_FasterCamera.enabled = false;
            m_FasterCamera.aspect = CameraManager.Instance.GUICamera.aspect;
            m_FasterCamera.targetTexture = m_FasterRenderTexture;
        }

        /// <summary>
        /// Allocates only when the field is null, at screen size times m_ScreenSizeMultiplier
        /// (1920x1080 stays 1920x1080 at 1) with a 24-bit depth buffer. It binds the texture as the
        /// quad material's main texture.
        /// </summary>
        private void InitRenderTexture(ref RenderTexture renderTexture, Renderer renderer)
        {
            if (renderTexture == null)
            {
                int width = Mathf.FloorToInt(Screen.width * m_ScreenSizeMultiplier);
                int height = Mathf.FloorToInt(Screen.height * m_ScreenSizeMultiplier);
                renderTexture = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.Default);
                renderer.sharedMaterial.mainTexture = renderTexture;
            }
        }

        /// <summary>
        /// Turns off all opening panels, then starts the comic book opening, the intro, or, for
        /// micro game transitions, the payoff entrance.
        /// </summary>
        private void OnShowAnimationDone()
        {
            m_IntroAnchor.SetActive(false);
            m_NewComicBookPanel.SetActive(false);
            m_LoadingPanel.SetActive(false);
            if (m_CurrentSettings.HasFlag(eTransitionSettings.SHOW_COMIC_BOOK_OPENING))
            {
                m_LoadingPanel.SetActive(true);
                m_NewComicBookPanel.SetActive(true);
                m_NewComicBookDirector.initialTime = 0;
                m_NewComicBookDirector.Play();
            }
            else if(m_CurrentSettings.HasFlag(eTransitionSettings.SHOW_INTRO))
            {
                m_LoadingPanel.SetActive(true);
                m_IntroAnchor.SetActive(true);

                m_IntroDirector.initialTime = 0;
                m_IntroDirector.Play();   
            }
            else
            {
                AnimateIn();
            }
        }

        /// <summary>
        /// Stops any loading or comic timelines still playing. While faster capture is active,
        /// ON_TRANSITION_DONE_EVENT is left to OnFasterTimelineDone.
        /// </summary>
        private void OnHideAnimationDone()
        {
            m_NewComicOutroTimeline.Stop();
            m_LoadingOutroTimeline.Stop();
            m_NewComicBookDirector.Stop();

            if (!m_IsCapturingFaster)
            {
                GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = ON_TRANSITION_DONE_EVENT });
            }
            DisableCapture();
        }

        /// <summary>
        /// The out director is posed at its end because AnimateOut plays it backwards from there;
        /// the in director is posed at its start for AnimateIn.
        /// </summary>
        private void ResetTimelines()
        {
            m_OutDirector.time = m_OutDirector.duration;
            m_OutDirector.Evaluate();

            m_InDirector.time = 0;
            m_InDirector.Evaluate();
        }

        /// <summary>
        /// Ends the faster sequence by hiding its UI, rewinding its director and turning off the
        /// second capture, which lets later transitions send their own events again.
        /// </summary>
        private void OnFasterTimelineDone()
        {
            GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = ON_TRANSITION_DONE_EVENT });

            m_FasterUIPanel.Hide(-1);
            m_FasterDirector.Stop();
            m_FasterDirector.time = 0;
            m_FasterDirector.Evaluate();
            DisableCaptureForFaster();
        }

        public void DisableCapture()
        {
            m_IsCapturing = false;
            m_Camera.enabled = false;
            m_CaptureQuad.enabled = false;
        }

        private void EnableCapture()
        {
            m_IsCapturing = true;
            m_Camera.enabled = true;
            m_CaptureQuad.enabled = true;
        }

        /// <summary>
        /// The info panel moves under the large frame when the juice bar is active, otherwise under
        /// the small one; only the matching frame is shown.
        /// </summary>
        private void LayoutRunInfoPanels(bool isShowingRunInfos)
        {
            m_InfoPanel.SetActive(isShowingRunInfos);
            m_CharacterPanel.SetActive(isShowingRunInfos);

            bool isUsingJuiceBar = m_JuiceBarPanel.gameObject.activeSelf;
            if (isUsingJuiceBar)
            {
                ReanchorInfoPanel(m_InfoPanelLarge);
            }
            else
            {
                ReanchorInfoPanel(m_InfoPanelSmall);
            }

            m_InfoPanelLarge.Panel.SetActive(isShowingRunInfos && isUsingJuiceBar);
            m_InfoPanelSmall.Panel.SetActive(isShowingRunInfos && !isUsingJuiceBar);
        }

        /// <summary>
        /// After reparenting, the panel's x and y are snapped to the anchor's world position while
        /// its world z is kept, and its local scale is reset to one.
        /// </summary>
        private void ReanchorInfoPanel(AnchoredContentPanel panel)
        {
            m_InfoPanel.transform.parent = panel.ContentAnchor;
            m_InfoPanel.transform.localScale = Vector3.one;
            Vector3 infoPanelPosition = m_InfoPanel.transform.position;
            infoPanelPosition.x = panel.ContentAnchor.position.x;
            infoPanelPosition.y = panel.ContentAnchor.position.y;
            m_InfoPanel.transform.position = infoPanelPosition;
        }

        private void EnableCaptureForFaster()
        {
            m_IsCapturingFaster = true;
            m_FasterCamera.enabled = true;
            m_FasterCaptureQuad.enabled = true;
        }

        private void DisableCaptureForFaster()
        {
            m_IsCapturingFaster = false;
            m_FasterCamera.enabled = false;
            m_FasterCaptureQuad.enabled = false;
        }
        #endregion
    }
}
