/*
 * Runs a tap-mash micro game in which each tap animates a caster, shakes the camera, emits
 * particles and resizes a bunny. Below half completion the beast form is shown and scaled from
 * full size toward its beast scale. From half onward the beast is hidden and the pile form is
 * shown and scaled from full size toward its pile scale. Initialize positions and sizes the scene
 * for the screen, caches visuals and listens for the out transition, which plays a scream. Release
 * stops the ambience loop and drops the cached references.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using TelraTia;
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MicroGames
{
    public class ShrinkTheBunnyController : TapMashController
    {
        /// <summary>
        /// Asset names looked up in the micro game visual.
        /// </summary>
        private static class VisualNames
        {
            public const string ZATANNA_PARENT_NAME = "Zatanna";
            public const string ZATANNA_ANIMATOR_NAME = "ConjureUpZatana";
            public const string MAGIC_BALL_ANIMATOR_NAME = "ConjureUpMagicBall";
            public const string BUNNY_ANCHOR_NAME = "BunnyAnchor";
            public const string BEAST_PARENT_NAME = "BunnyBeastParent";
            public const string BEAST_FACE_ANIMATOR_NAME = "BeastFace";
            public const string BUNNY_PILE_PARENT_NAME = "BunnyPile";
            public const string BUNNY_PARTICLES_NAME = "BunnyParticles";
            public const string BEAST_PARTCILE_ANCHOR_NAME = "BeastParticleAnchor";
            public const string PILE_PARTCILE_ANCHOR_NAME = "PileParticleAnchor";
            public const string CAPTURE_CAMERA_NAME = "CaptureCamera";
            public const string RENDER_QUAD_NAME = "RenderQuad";
        }

        /// <summary>
        /// Punch added to the current form's scale on a tap.
        /// </summary>
        private readonly static Vector3 BUNNY_PUNCH_SCALE = new Vector3(0.2f, 0.2f, 0);

        /// <summary>
        /// Completion ratio that splits the game into beast and pile halves.
        /// </summary>
        private const float SWITCH_TO_BUNNY_PILE_RATIO = 0.5f;

        private const string BEAST_SCALE_DATA_NAME = "BeastScale";
        private const string PILE_SCALE_DATA_NAME = "PileScale";

        private const float CAST_ARM_LERP_TIME_MULTIPLIER = 0.5f;

        private const float BUNNY_PUNCH_DURATION = 0.1f;

        private const float CAMERA_SHAKE_INTENSITY = 6;
        private const float CAMERA_SHAKE_DURATION = 0.2f;

        private const string ZATANNA_CAST_ANIMATION_NAME = "Success";
        private const string ZATANNA_IDLE_ANIMATION_NAME = "Idle";
        private const string MAGIC_BALL_CAST_ANIMATION_NAME = "Unleash";
        private const string MAGIC_BALL_IDLE_ANIMATION_NAME = "Idle";

        private const float CAST_ANIMATION_SPEED = 3;

        private const string AMBIANCE_LOOP_SFX = "CYLAVEL_IG_Amb_CityExt";
        private const string TAP_SFX = "CYLAVEL_ZtSb_Tap";
        private const string SCREAM_SFX = "CYLAVEL_ZtSb_Scream";

        [SerializeField]
        private ScaleToAspectRatio m_VisualPosition = default;

        [SerializeField]
        private ScaleToAspectRatio m_ZatannnaPosition = default;

        [SerializeField]
        private CameraShakeController m_CameraShake = default;

        private LandanoAnimator m_ZatannaAnimator;
        private LandanoAnimator m_MagicBallAnimator;
        private Transform m_BunnyAnchor;
        private Transform m_BeastParent;
        private LandanoAnimator m_BeastFaceAnimator;
        private Transform m_PileParent;
        private ParticleSystem m_BunnyParticles;
        private Transform m_BeastParticleAnchor;
        private Transform m_PileParticleAnchor;

        /// <summary>
        /// Target scales read from the bunny anchor's asset data, defaulting to Vector3.one.
        /// </summary>
        private Vector3 m_BeastScale;
        private Vector3 m_PileScale;

        /// <summary>
        /// The form currently shown; it starts as the beast and becomes the pile once.
        /// </summary>
        private Transform m_CurrentParent;
        private Tweener m_PunchTween = null;

        /// <summary>
        /// Built once in the constructor and reused for every animation call.
        /// </summary>
        private Hashtable m_QueueLoopAnimatorParameters;
        private Hashtable m_SpeedParameters;



        public ShrinkTheBunnyController()
        {
            var loopQueueParam = new Hashtable();

            // Queued looping playback at normal speed, used to return to idle after a cast.
            loopQueueParam.Add(LandanoAnimator.eAnimationParameters.QUEUE, true);
            loopQueueParam.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
            loopQueueParam.Add(LandanoAnimator.eAnimationParameters.SPEED, 1f);

            m_QueueLoopAnimatorParameters = loopQueueParam;

            var speedParam = new Hashtable();

            // Only a speed of 3 is set for the cast animations.
            speedParam.Add(LandanoAnimator.eAnimationParameters.SPEED, CAST_ANIMATION_SPEED);

            m_SpeedParameters = speedParam;
        }

        public override string ConfigKey => "ShrinkTheBunny";

        /// <summary>
        /// True while completion is below 0.5; at exactly 0.5 the pile form is used.
        /// </summary>
        private bool IsBeastMode => m_TapInput.CompletionRatio < SWITCH_TO_BUNNY_PILE_RATIO;


        public override void Initialize(MicroGameContext context, AssetVisual microGameVisual, TelraTia.SeededRandom.Random random, int difficultyIndex, System.Action onSuccess)
        {
            base.Initialize(context, microGameVisual, random, difficultyIndex, onSuccess);

            GameEventDispatcher.AddEventHandler<BaseGameEvent>(HandleGameEvent);

            // Halves the tap lerp time inherited from the base controller.
            m_TapLerpTime *= CAST_ARM_LERP_TIME_MULTIPLIER;

            // Placement and render sizing fetch their assets directly, so they do not depend on
            // GetVisuals.
            RepositionForIpad();
            ResizeRenders();

            GetVisuals();
        }

        private void HandleGameEvent(BaseGameEvent eventData)
        {
            // Other events leave the handler subscribed; the out transition plays the scream once
            // and unsubscribes.
            if (eventData.Key == "TRANSITION_OUT_BEGIN_EVENT")
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = SCREAM_SFX });

                GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(HandleGameEvent);
            }
        }

        public override void StartRun()
        {
            base.StartRun();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = AMBIANCE_LOOP_SFX });

            m_ZatannaAnimator.Play(ZATANNA_IDLE_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
            m_MagicBallAnimator.Play(MAGIC_BALL_IDLE_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
        }

        public override void Release()
        {
            base.Release();
            GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(HandleGameEvent);
            // The ambience started in StartRun loops, so it is stopped here by cancelling its key.
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = "STOP_LOOPING_SFX_EVENT", SFXToCancel = AMBIANCE_LOOP_SFX });

            ReleaseVisuals();
        }

        /// <summary>
        /// Left empty; the bunny's scale and form are updated from OnTapped instead.
        /// </summary>
        protected override void UpdateVisualProgress()
        {

        }

        protected override void OnTapped()
        {
            PlayZatannaCastingAnimation();

            // The switch runs before scaling and punching so both act on the form that matches the
            // new completion ratio.
            SwitchToBunnyPile();
            ScaleBunny();
            PunchBunny();

            // The beast face animation starts only in beast mode and only if it is not already
            // playing.
            if (IsBeastMode && !m_BeastFaceAnimator.IsPlaying())
            {
                m_BeastFaceAnimator.PlayDefaultAnimation();
            }

            PlayParticles();

            m_CameraShake.Shake(CAMERA_SHAKE_INTENSITY, CAMERA_SHAKE_DURATION, false, true, RepositionToResizeCam.eAxis.X_AND_Y);

            m_Context.StopHandHint();

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = TAP_SFX });
        }

        protected override void OnSucceeded()
        {
            base.OnSucceeded();
            m_PileParent.gameObject.SetActive(false);
        }

        private void GetVisuals()
        {
            // Type hash paired with name hashes for the lookups whose results are cast to
            // Transform.
            int transformHashKey = typeof(Transform).ToString().GetHashCode();

            m_ZatannaAnimator = m_MicroGameVisual.GetAsset<LandanoAnimator>(VisualNames.ZATANNA_ANIMATOR_NAME);
            m_MagicBallAnimator = m_MicroGameVisual.GetAsset<LandanoAnimator>(VisualNames.MAGIC_BALL_ANIMATOR_NAME);

            AssetData bunnyAnchorData = m_MicroGameVisual.GetAsset<AssetData>(VisualNames.BUNNY_ANCHOR_NAME);

            m_BeastScale = bunnyAnchorData.GetVector3Value(BEAST_SCALE_DATA_NAME, Vector3.one);
            m_PileScale = bunnyAnchorData.GetVector3Value(PILE_SCALE_DATA_NAME, Vector3.one);

            m_BunnyAnchor = bunnyAnchorData.transform;
            // The anchor and both form parents are reset to unit scale so each run starts at full
            // size.
            m_BunnyAnchor.localScale = Vector3.one;

            m_BeastParent = m_MicroGameVisual.GetAsset(VisualNames.BEAST_PARENT_NAME.GetHashCode(), transformHashKey) as Transform;
            m_BeastParent.localScale = Vector3.one;
            m_BeastFaceAnimator = m_MicroGameVisual.GetAsset<LandanoAnimator>(VisualNames.BEAST_FACE_ANIMATOR_NAME);

            m_PileParent = m_MicroGameVisual.GetAsset(VisualNames.BUNNY_PILE_PARENT_NAME.GetHashCode(), transformHashKey) as Transform;
            m_PileParent.localScale = Vector3.one;

            m_BunnyParticles = m_MicroGameVisual.GetAsset<ParticleSystem>(VisualNames.BUNNY_PARTICLES_NAME);
            m_BeastParticleAnchor = m_MicroGameVisual.GetAsset(VisualNames.BEAST_PARTCILE_ANCHOR_NAME.GetHashCode(), transformHashKey) as Transform;
            m_PileParticleAnchor = m_MicroGameVisual.GetAsset(VisualNames.PILE_PARTCILE_ANCHOR_NAME.GetHashCode(), transformHashKey) as Transform;


            // Starts in beast form, with the pile hidden and the beast shown.
            m_PileParent.gameObject.SetActive(false);
            m_BeastParent.gameObject.SetActive(true);

            m_CurrentParent = m_BeastParent;
        }

        private void ReleaseVisuals()
        {
            m_ZatannaAnimator = null;
            m_MagicBallAnimator = null;
            m_BunnyAnchor = null;
            m_BeastParent = null;
            m_BeastFaceAnimator = null;
            m_PileParent = null;
            m_BunnyParticles = null;
            m_BeastParticleAnchor = null;
            m_PileParticleAnchor = null;
        }

        private void RepositionForIpad()
        {
            // After refreshing, the x of each helper's local scale is copied into a local x
            // position: the capture camera's and the Zatanna parent's.
            m_VisualPosition.Refresh();
            m_ZatannnaPosition.Refresh();

            Transform cameraTransform = m_MicroGameVisual.GetAsset<Camera>(VisualNames.CAPTURE_CAMERA_NAME).transform;
            Vector3 cameraPosition = cameraTransform.localPosition;
            cameraPosition.x = m_VisualPosition.transform.localScale.x;
            cameraTransform.localPosition = cameraPosition;

            Transform zatanna = m_MicroGameVisual.GetAsset<Transform>(VisualNames.ZATANNA_PARENT_NAME);
            Vector3 pos = zatanna.localPosition;
            pos.x = m_ZatannnaPosition.transform.localScale.x;
            zatanna.localPosition = pos;
        }

        private void ResizeRenders()
        {
            // The capture camera and render quad follow the main camera's aspect; with a quad
            // height of 10 and an aspect of 1.5, the quad width becomes 15.
            float aspect = CameraManager.Instance.MainCamera.aspect;

            Camera captureCamera = m_MicroGameVisual.GetAsset<Camera>(VisualNames.CAPTURE_CAMERA_NAME);
            captureCamera.aspect = aspect;

            Transform renderQuad = m_MicroGameVisual.GetAsset<Transform>(VisualNames.RENDER_QUAD_NAME);
            Vector3 scale = renderQuad.localScale;
            scale.x = scale.y * aspect;
            renderQuad.localScale = scale;
        }

        private void PlayZatannaCastingAnimation()
        {
            // A running cast is not restarted, so fast taps do not reset it.
            if(m_ZatannaAnimator.IsPlaying(ZATANNA_CAST_ANIMATION_NAME))
            {
                return;
            }

            // The cast plays at triple speed, then the looping idle is queued after it.
            m_ZatannaAnimator.Play(ZATANNA_CAST_ANIMATION_NAME, m_SpeedParameters);
            m_ZatannaAnimator.Play(ZATANNA_IDLE_ANIMATION_NAME, m_QueueLoopAnimatorParameters);
            
            m_MagicBallAnimator.Play(MAGIC_BALL_CAST_ANIMATION_NAME, m_SpeedParameters);
            m_MagicBallAnimator.Play(MAGIC_BALL_IDLE_ANIMATION_NAME, m_QueueLoopAnimatorParameters);
        }

        private void SwitchToBunnyPile()
        {
            // Acts only from half completion on, and the parent check makes the swap happen once.
            if(IsBeastMode)
            {
                return;
            }

            if (m_CurrentParent != m_PileParent)
            {
                m_CurrentParent.gameObject.SetActive(false);
                m_PileParent.gameObject.SetActive(true);
                m_CurrentParent = m_PileParent;
            }
        }

        private void ScaleBunny()
        {
            // Beast half example: completion 0.25 gives 0.25 / 0.5 = 0.5, halfway from one to the
            // beast scale.
            float lerpRatio = m_TapInput.CompletionRatio / SWITCH_TO_BUNNY_PILE_RATIO;
            Vector3 scale = m_BeastScale;

            if(!IsBeastMode)
            {
                 // Pile half example: completion 0.75 gives (0.75 - 0.5) / 0.5 = 0.5; at exactly
                 // 0.5 it is 0, so the scale returns to one when the form switches.
                 lerpRatio = (m_TapInput.CompletionRatio - SWITCH_TO_BUNNY_PILE_RATIO) / SWITCH_TO_BUNNY_PILE_RATIO;
                scale = m_PileScale;
            }

            m_BunnyAnchor.localScale = Vector3.Lerp(Vector3.one, scale, lerpRatio);
        }

        private void PunchBunny()
        {
            // A new punch is made only if none exists, the last one targeted the other form, or it
            // is no longer active, so taps during a running punch do not stack.
            if (m_PunchTween == null || m_PunchTween.target as Transform != m_CurrentParent || !m_PunchTween.IsActive())
            {
                m_PunchTween = m_CurrentParent.DOPunchScale(BUNNY_PUNCH_SCALE, BUNNY_PUNCH_DURATION);
            }
        }

        private void PlayParticles()
        {
            // The particles move to the anchor for the current form but keep their own z.
            Transform anchor = IsBeastMode ? m_BeastParticleAnchor : m_PileParticleAnchor;
            Vector3 position = anchor.position;
            position.z = m_BunnyParticles.transform.position.z;
            m_BunnyParticles.transform.position = position;

            m_BunnyParticles.Play();
        }
    }
}
