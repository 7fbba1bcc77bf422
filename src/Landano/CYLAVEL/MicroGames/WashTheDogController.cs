/*
 * Turns the shared drawing micro-game into a washing round in which the player rubs a sponge over
 * the canvas. SetState reads the clean percentage and brush size for the chosen difficulty from
 * the config and applies them before the base setup runs. AssignVisualReferences looks up the
 * sponge, dog animator, background mesh, tray and particles in the visual asset by string key. The
 * audio overrides start a looping wash sound while drawing and cancel that same key when drawing
 * stops. On success the dog switches to its win animation and the clean particles play.
 */
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;
using System.Collections;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class WashTheDogController : DrawingGameController
    {
        private const string IDLE_DOG_ANIMATION = "Idle";
        private const string IDLE_WIN_DOG_ANIMATION = "Win_Idle";
        private const string WIN_DOG_ANIMATION = "Win";
        private const string SPONGE_RENDERER_KEY = "Sponge";
        private const string DOG_ANIMATOR_KEY = "WashTheDog";
        private const string BACKGROUND_MESH_KEY = "Background";
        private const string CLEAN_PARTICLE_SYSTEM_KEY = "CleanParticles";
        private const string TRAY_TRANSFORM_KEY = "Tray";

        private const string COLOR_AUDIO_KEY = "CYLAVEL_GlWdg_Wash";
        private const string SUCCESS_AUDIO_KEY = "CYLAVEL_GlWdg_Success";

        [SerializeField] protected Utilities.MeshColorSetter m_BackgroundColorSetter;
        [SerializeField] private Transform m_HandHintEndAnchor;

        private LandanoAnimator m_DogAnimator;
        private MeshFilter m_BackgroundColoredMesh;
        private Transform m_Tray;

        private MeshRenderer m_Sponge;
        private ParticleSystem m_CleanParticles;

        public override string MicroGameConfigKey
        {
            get { return DOG_ANIMATOR_KEY; }
        }

        /// <summary>
        /// The hint slides from the inherited start anchor to m_HandHintEndAnchor. Only the start
        /// anchor is null-checked, so the end anchor must be set whenever the start one is.
        /// </summary>
        public override void OnBegin()
        {
            base.OnBegin();

            if (m_HandHintAnchor != null)
                m_Context.StartHandHint(m_HandHintAnchor.position, m_HandHintEndAnchor.position);
        }

        /// <summary>
        /// m_Sponge is assigned in AssignVisualReferences, so visuals must be assigned before a
        /// fail can be handled.
        /// </summary>
        public override void OnFail()
        {
            base.OnFail();
            m_Sponge.enabled = false;
        }

        /// <summary>
        /// Win audio and hiding the sponge happen before base.OnSuccess. CLEAR_QUEUE drops any
        /// queued dog animation, and ClampForever holds the dog on the last frame of Win.
        /// </summary>
        public override void OnSuccess()
        {
            PlayWinAudio();

            m_Sponge.enabled = false;

            if (m_DogAnimator != null)
            {
                Hashtable winAnimParams = new Hashtable();
                winAnimParams[LandanoAnimator.eAnimationParameters.CLEAR_QUEUE] = true;
                winAnimParams[LandanoAnimator.eAnimationParameters.QUEUE] = false;
                winAnimParams[LandanoAnimator.eAnimationParameters.WRAP_MODE] =
                    WrapMode.ClampForever;

                m_DogAnimator.Play(WIN_DOG_ANIMATION, winAnimParams);
            }

            if (m_CleanParticles != null)
                m_CleanParticles.Play();

            base.OnSuccess();
        }

        /// <summary>
        /// Particles are stopped before the base reset so a new round doesn't start with the
        /// previous success burst still playing.
        /// </summary>
        public override void ResetState()
        {
            if (m_CleanParticles != null)
                m_CleanParticles.Stop();

            base.ResetState();
        }

        public override void PlayDrawingAudio()
        {
            base.PlayDrawingAudio();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = COLOR_AUDIO_KEY });
        }

        public override void StopDrawingAudio()
        {
            base.StopDrawingAudio();
            // Stopping goes through a separate event that names the wash key as the sound to
            // cancel, matching the loop started in PlayDrawingAudio.
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = COLOR_AUDIO_KEY
            });
        }

        public override void PlayWinAudio()
        {
            base.PlayWinAudio();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = SUCCESS_AUDIO_KEY });
        }

        /// <summary>
        /// The first touch dismisses the hint started in OnBegin.
        /// </summary>
        protected override void OnTouchBegan(TouchEvent evt)
        {
            base.OnTouchBegan(evt);
            m_Context.StopHandHint();
        }

        protected override void SetState(AssetVisual visuals, int difficultyIndex)
        {
            RegisterTouches();

            m_CanvasEvaluation.RegisterObserver(this);
            m_CanvasEvaluation.CompleteRatio = m_Config.PercentageToClean[difficultyIndex];

            // The brush scale multiplies the sponge's current scale rather than replacing it, so
            // for example 1.5 applied twice gives 2.25. difficultyIndex must be valid for both
            // config arrays.
            var brushScale = m_Config.SizeOfBrush[difficultyIndex];
            m_MovingVisuals.localScale *= brushScale;
            m_DrawingGameCanvas.BrushScale = brushScale;

            base.SetState(visuals, difficultyIndex);
        }

        protected override void AssignVisualReferences(AssetVisual visuals)
        {
            // The sponge is dereferenced without a check, so the asset must contain it. Its
            // transform becomes m_MovingVisuals, which SetState later scales.
            m_Sponge = visuals.GetAsset<MeshRenderer>(SPONGE_RENDERER_KEY);
            m_MovingVisuals = m_Sponge.transform;
            m_Sponge.enabled = true;

            m_DogAnimator = visuals.GetAsset<LandanoAnimator>(DOG_ANIMATOR_KEY);

            if (m_DogAnimator != null)
            {
                // The idle animation is played unqueued and clamped, so it replaces whatever the
                // dog was playing.
                Hashtable animParameters = new Hashtable();
                animParameters[LandanoAnimator.eAnimationParameters.QUEUE] = false;
                animParameters[LandanoAnimator.eAnimationParameters.WRAP_MODE] =
                    WrapMode.ClampForever;
                m_DogAnimator.Play(IDLE_DOG_ANIMATION, animParameters);
            }

            m_BackgroundColoredMesh = visuals.GetAsset<MeshFilter>(BACKGROUND_MESH_KEY);

            if (m_BackgroundColoredMesh != null)
                m_BackgroundColorSetter.Set(m_BackgroundColoredMesh);

            m_Tray = visuals.GetAsset<Transform>(TRAY_TRANSFORM_KEY);

            m_CleanParticles = visuals.GetAsset<ParticleSystem>(CLEAN_PARTICLE_SYSTEM_KEY);

            base.AssignVisualReferences(visuals);
        }
    }
}
