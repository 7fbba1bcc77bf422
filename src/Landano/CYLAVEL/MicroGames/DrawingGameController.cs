/*
 * Runs a drawing micro game and links a play state, a drawing canvas, a canvas evaluation and a
 * drag touch controller. Initialize hooks the play state's begin and fail callbacks, loads this
 * game's config by key, clears the previous session, restores the moving visuals' pose, and then
 * SetState registers touches and observes the evaluation. Once the play state begins, touches keep
 * the moving visuals on the follow anchor and call the audio hooks. An evaluation notice that
 * reports completion while playing ends the game through OnSuccess, which forwards the result to
 * the play state. The audio methods are empty hooks for subclasses.
 */
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.Configurations;
using TelraTia;
using TelraTia.Drawing;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// As an Observer it receives CanvasEvaluation progress through OnNotify.
    /// </summary>
    public class DrawingGameController : Observer
    {
        private const string BLOCKING_OBJECT_KEY = "BlockingObject";
        protected const string BLOCKING_OBJECT_COLLIDER_KEY = "BlockingObjectCollider";
        private const bool REMOVE_ON_HIT_DEFAULT = true;

        [SerializeField] protected DrawingGamePlayingState m_PlayState;
        [SerializeField] protected DrawingGameCanvas m_DrawingGameCanvas;
        [SerializeField] protected DragTouchController m_TouchController;
        [SerializeField] protected Transform m_FollowAnchor;
        [SerializeField] protected CanvasEvaluation m_CanvasEvaluation;
        [SerializeField] protected Transform m_HandHintAnchor;

        [Header("Settings")]
        [SerializeField] protected bool m_DisableBlockerOnFingerUp;
        /// <summary>
        /// Set true at the end of each FixedUpdate while the finger-up option is on, and cleared on
        /// touch-begin; the hide after finger-up waits for it.
        /// </summary>
        protected bool m_HasEnabledOneFrame;
        /// <summary>
        /// Set by a finger-up; the next FixedUpdate that also sees m_HasEnabledOneFrame hides the
        /// moving visuals and stops drawing audio.
        /// </summary>
        protected bool m_DisableBlockerOnNextFrame;
        
        protected Transform m_MovingVisuals;
        protected DrawingGameConfig.DrawingGameConfigData m_Config = null;
        protected Timer m_Timer;
        protected bool m_IsPlaying;

        /// <summary>
        /// Null until the first AssignVisualReferences captures the pose; after that, each call
        /// reapplies the stored values.
        /// </summary>
        protected Vector3? m_MovingVisualsOriginalPosition = null;
        protected Vector3? m_MovingVisualsOriginalRotation = null;
        protected Vector3? m_MovingVisualsOriginalScale = null;
        protected DrawingGameContext m_Context;

        /// <summary>
        /// LoadConfigs uses this key to pick the config entry, so subclasses override it to select
        /// their own settings.
        /// </summary>
        public virtual string MicroGameConfigKey { get { return "WashTheDog"; } }
        
        protected virtual void Update()
        {
            // The timer is created only in Initialize, so frames that run before it are skipped.
            if (null != m_Timer)
            {
                m_Timer.Update();
            }
        }

        protected virtual void FixedUpdate()
        {
            if (m_DisableBlockerOnFingerUp)
            {
                // Example: a touch that begins and ends before any physics step leaves
                // m_HasEnabledOneFrame false, so the first FixedUpdate only sets it true and the
                // second one hides the visuals.
                if (m_DisableBlockerOnNextFrame && m_HasEnabledOneFrame)
                {
                    m_DisableBlockerOnNextFrame = false;

                    if (null != m_MovingVisuals)
                    {
                        m_MovingVisuals.gameObject.SetActive(false);
                    }
                    StopDrawingAudio();
                }

                m_HasEnabledOneFrame = true;
            }
        }

        public virtual void OnBegin()
        {
            //nothing to do
        }

        public virtual void Initialize(
            DrawingGameContext context,
            AssetVisual visuals,
            int difficultyIndex)
        {
            m_Context = context;
            m_Timer = new Timer(0);
            // Removing before adding keeps exactly one subscription when Initialize runs more than
            // once.
            m_PlayState.m_OnStateBegin -= OnPlayStateStart;
            m_PlayState.m_OnStateBegin += OnPlayStateStart;
            m_PlayState.m_OnFail -= OnFail;
            m_PlayState.m_OnFail += OnFail;

            // The config is loaded before SetState, so subclass overrides of SetState can read
            // m_Config; the reset comes first so the old touch and observer links are dropped
            // before SetState adds them again.
            LoadConfigs();
            ResetState();
            AssignVisualReferences(visuals);
            SetState(visuals, difficultyIndex);
        }

        public virtual void OnSuccess()
        {
            m_IsPlaying = false;
            m_DrawingGameCanvas.Disable();
            m_PlayState.OnSuccess();
            StopDrawingAudio();
        }

        public virtual void OnFail()
        {
            m_IsPlaying = false;
            m_DrawingGameCanvas.Disable();
            StopDrawingAudio();
        }

        public virtual void ResetState()
        {
            m_DrawingGameCanvas.ResetCanvas();
            m_CanvasEvaluation.Reset();
            // Pairs with the RegisterObserver in SetState so that repeated sessions do not stack
            // notifications.
            m_CanvasEvaluation.UnregisterObserver(this);
            UnregisterTouches();
        }

        public override void OnNotify(ISubject aSubject, object aArgs)
        {
            base.OnNotify(aSubject, aArgs);
            // Completion reports that arrive before play begins, or after success or fail, are
            // ignored.
            if (this.m_IsPlaying)
            {
                // Notices from any subject other than a CanvasEvaluation fall through the cast and
                // are ignored.
                CanvasEvaluation canvasEvaluation = aSubject as CanvasEvaluation;
                if (null != canvasEvaluation && canvasEvaluation.IsCompleted)
                {
                    OnSuccess();
                }
            }
        }

        public virtual void OnPlayStateStart(State state)
        {
            m_IsPlaying = true;
            m_DrawingGameCanvas.Enable();
        }

        public virtual void PlayAmbianceAudio()
        {
            //nothing to do
        }

        public virtual void PlayDrawingAudio()
        {
            //nothing to do
        }

        public virtual void StopDrawingAudio()
        {
            //nothing to do
        }

        public virtual void PlayWinAudio()
        {
            //nothing to do
        }

        public virtual void PlayFailAudio()
        {
            //nothing to do
        }

        protected void LoadConfigs()
        {
            m_Config = Singleton<ConfigLoader>.Instance.DrawingGameConfig[MicroGameConfigKey];
        }

        protected virtual void SetState(
            AssetVisual visuals,
            int difficultyIndex)
        {
            PlayAmbianceAudio();
            RegisterTouches();
            m_CanvasEvaluation.RegisterObserver(this);
        }

        protected void RegisterTouches()
        {
            // Unsubscribing first keeps each handler registered once.
            UnregisterTouches();
            m_TouchController.m_OnTouchBeganAction += OnTouchBegan;
            m_TouchController.m_OnTouchEndedAction += OnTouchEnded;
            m_TouchController.m_OnTouchMovedAction += OnTouchMoved;

            // With the finger-up option, each session starts with the moving visuals hidden until
            // the first touch.
            if (m_DisableBlockerOnFingerUp)
            {
                m_HasEnabledOneFrame = false;
                m_DisableBlockerOnNextFrame = false;
                if (null != m_MovingVisuals)
                {
                    m_MovingVisuals.gameObject.SetActive(false);
                }
            }
        }

        protected void UnregisterTouches()
        {
            m_TouchController.m_OnTouchBeganAction -= OnTouchBegan;
            m_TouchController.m_OnTouchEndedAction -= OnTouchEnded;
            m_TouchController.m_OnTouchMovedAction -= OnTouchMoved;
        }

        protected virtual void OnTouchBegan(TouchEvent evt)
        {
            if (m_IsPlaying)
            {
                if (m_DisableBlockerOnFingerUp)
                {
                    // A finger-up defers the hide until the tool has taken part in at least one
                    // physics step.
                    m_HasEnabledOneFrame = false;
                    m_DisableBlockerOnNextFrame = false;

                    if (null != m_MovingVisuals)
                    {
                        m_MovingVisuals.gameObject.SetActive(true);
                    }
                }

                // Snaps the visuals to the anchor's world pose at once, so they do not appear at a
                // stale spot before the first move.
                if (null != m_MovingVisuals)
                {
                    m_MovingVisuals.position = m_FollowAnchor.position;
                    m_MovingVisuals.rotation = m_FollowAnchor.rotation;
                }

                PlayDrawingAudio();
            }
        }

        protected virtual void OnTouchMoved(TouchEvent evt)
        {
            if (m_IsPlaying && null != m_MovingVisuals)
            {
                m_MovingVisuals.position = m_FollowAnchor.position;
                m_MovingVisuals.rotation = m_FollowAnchor.rotation;
            }
        }

        protected virtual void OnTouchEnded(TouchEvent evt)
        {
            if(m_IsPlaying)
            {
                if (m_DisableBlockerOnFingerUp)
                {
                    // The hide and the audio stop are left to FixedUpdate rather than done here.
                    m_DisableBlockerOnNextFrame = true;
                }
                else
                {
                    // Without the finger-up option, drawing audio stops as soon as the finger
                    // lifts.
                    StopDrawingAudio();
                }
            }
        }

        protected virtual void AssignVisualReferences(AssetVisual visuals)
        {
            if (null != m_MovingVisuals)
            {
                // The first call records the starting pose; later calls restore it, so each new
                // session begins from the same place.
                if (null == m_MovingVisualsOriginalPosition)
                {
                    m_MovingVisualsOriginalPosition = m_MovingVisuals.position;
                }
                m_MovingVisuals.position = m_MovingVisualsOriginalPosition.Value;

                if (null == m_MovingVisualsOriginalRotation)
                {
                    // Rotation and scale are stored in local space, while position is stored in
                    // world space.
                    m_MovingVisualsOriginalRotation = m_MovingVisuals.localEulerAngles;
                }
                m_MovingVisuals.localEulerAngles = m_MovingVisualsOriginalRotation.Value;

                if (null == m_MovingVisualsOriginalScale)
                {
                    m_MovingVisualsOriginalScale = m_MovingVisuals.localScale;
                }
                m_MovingVisuals.localScale = m_MovingVisualsOriginalScale.Value;
            }
        }
    }
}
