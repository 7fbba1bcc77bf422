/*
 * Runs a side-scrolling hold-to-fly microgame on a Rigidbody2D. Initialize loads the config entry
 * for MicroGameConfigKey and clears any earlier round through ResetState. It then activates the
 * level for the difficulty, places the object at its start anchor, shifts the camera, subscribes
 * to touch and collision callbacks and gives the computed level duration to the play state's
 * timer. Nothing moves until the play state's begin event makes OnPlayBegins set m_HasStarted.
 * After that, each FixedUpdate scrolls the camera right and steers the object toward the target
 * the touch callbacks leave in m_LastTargetPosition. Touching the goal reports success, falling
 * behind the screen's left edge reports failure, and an instant-kill contact halts the run.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.Configurations;
using Landano.CYLAVEL.Duck;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Controller class hold up
    /// </summary>
    public class HoldToFlyController : MonoBehaviour
    {
        //------- Consts -------

        private const string MOVING_OBJECT_VISUAL_NAME = "MovingObject";
        private const string LEVEL_VISUAL_KEY_FORMAT = "Level_{0}";
        private const string GOAL_COLLIDER_KEY = "Goal";
        private const string COLLIDERS_KEY = "Colliders";
        private const string START_POSITION_KEY = "StartPosition";

        /// <summary>
        /// Added to m_LevelDuration by the LevelDuration property.
        /// </summary>
        private const float TIMER_MARGIN = 0.1f;
        private const int TAPS_TO_REMOVE_HINT = 3;

        /// <summary>
        /// Used only when m_OnlyFollowVertical is false, where the top follow speed is
        /// m_FollowSpeed times this, in units per second.
        /// </summary>
        private const float MAX_VELOCITY_SCALER = 200f;
        /// <summary>
        /// In vertical-follow mode the lerp factor is multiplied by this while any collider is in
        /// contact, so the vertical gap closes at 30% of the normal rate.
        /// </summary>
        private const float MAX_VELOCITY_COLLIDING_SCALER = 0.3f;

        //------- Serialized Fields -------

        [SerializeField]
        protected DragTouchController m_TouchController;

        [SerializeField]
        protected Transform m_FollowAnchor;

        [SerializeField]
        protected HoldToFlyPlayingState m_PlayState;

        [SerializeField]
        protected Rigidbody2D m_MovingObject;

        [SerializeField]
        protected Collider2D m_Goal;

        [SerializeField]
        protected LayerMask m_InstantKillLayer;

        [Header("Flight Settings")]

        [SerializeField]
        protected float m_FollowSpeed;

        //------- Members -------

        protected Transform m_StartAnchor;

        /// <summary>
        /// Config entry picked by MicroGameConfigKey; its per-difficulty lists are indexed with the
        /// difficulty clamped to the list bounds, so each list needs at least one entry.
        /// </summary>
        protected HoldToFlyConfig.HoldToFlyConfigData m_Config;
        /// <summary>
        /// Active level object; ResetState deactivates it and clears the reference.
        /// </summary>
        protected GameObject m_Level;
        protected CollidableComponent m_CollidableComponent;
        protected Transform m_MovingObjectVisuals;
        /// <summary>
        /// Position of the visuals at Initialize, restored by ResetState because FixedUpdate keeps
        /// moving the visuals onto the rigidbody.
        /// </summary>
        protected Vector3 m_OriginalPositionMovingObjectVisuals;

        // Game Flow Vars
        protected bool m_HasStarted;

        protected bool m_IsHoldingButton;
        protected bool m_NewHoldingButtonValue;
        protected bool m_IsColliding;

        protected Vector2 m_MovementVector;

        protected Transform m_MainCameraTransform;
        protected Vector3 m_OriginalCameraPosition;

        /// <summary>
        /// Point the object steers toward. It is only refreshed while a touch is held, so after
        /// release the object keeps heading to the last held target.
        /// </summary>
        protected Vector3 m_LastTargetPosition;

        //Stats Vars
        protected float m_ForwardSpeed;

        protected float m_VerticalSpeed;

        /// <summary>
        /// Half the camera's visible width, which is orthographic size times aspect. Camera x minus
        /// this is the screen's left edge, used by MoveCamera and CalculateLevelDuration.
        /// </summary>
        protected float m_ScreenInstantKillOffset;

        protected float m_LerpSpeedTimer;
        protected float m_MomentumLerpTimer;

        protected int m_CurrentDifficulty;

        protected float m_LevelLength;
        protected float m_LevelDuration;

        private int m_HintTapCount;

        /// <summary>
        /// Colliders in contact right now. OnCollision adds each one without duplicates and
        /// OnCollidionEnd removes it; any entry slows vertical following. Triggers are never added.
        /// </summary>
        protected List<Collider2D> m_CurrentlyCollidingWith = new List<Collider2D>();

        /// <summary>
        /// Selects the branch in Move; with the default true only y follows the touch, while x
        /// advances at the forward speed.
        /// </summary>
        protected bool m_OnlyFollowVertical = true;

        //------- Properties -------

        /// <summary>
        /// This property can be used to override the name of this microgame to load the configs
        /// </summary>
        protected virtual string MicroGameConfigKey
        {
            // Key into ConfigLoader's HoldToFlyConfig used by LoadConfigs; a subclass overrides it
            // to run this controller with another config entry.
            get { return eMicroGameName.EscapeTheVent.ToString(); }
        }

        public float LevelDuration
        {
            // For example, an m_LevelDuration of 8 gives 8.1.
            get { return m_LevelDuration + TIMER_MARGIN; }
        }

        protected virtual void FixedUpdate()
        {
            // The camera scrolls before the object moves, so MoveCamera's left-edge check sees the
            // object from before this step's Move call.
            MoveCamera();
            Move();

            // Done Here so that it sinks
            if (m_MovingObjectVisuals != null)
            {
                m_MovingObjectVisuals.transform.position = m_MovingObject.position;
            }
        }

        /// <summary>
        /// Method for initializing this controller
        /// </summary>
        /// <param name="visuals">The visuals assigned to this controller. Include visual game objects</param>
        public virtual void Initialize(AssetVisual visuals, int difficultyIndex, TelraTia.SeededRandom.Random random )
        {
            m_CurrentDifficulty = difficultyIndex;
            LoadConfigs();
            // ResetState runs before SetState, so handlers, level and camera position from a
            // previous round are dropped before new ones are set.
            ResetState();
            SetState(visuals, m_CurrentDifficulty);
            // CameraSetup needs m_Config from LoadConfigs. It must run before
            // CalculateLevelDuration, which reads the shifted camera position and
            // m_ScreenInstantKillOffset.
            CameraSetup(m_CurrentDifficulty);
            RegisterTouches();
            AssignVisualReferences(visuals);
            CalculateLevelLength();
            CalculateLevelDuration();
            // The timer gets the time the screen's left edge needs to reach the goal's x at the
            // forward speed.
            m_PlayState.OverrideStateTimer(m_LevelDuration);
        }

        /// <summary>
        /// This method alllows handling of collision ends.
        /// </summary>
        /// <param name="col"></param>
        public virtual void OnCollidionEnd( Collision2D col )
        {
            // OnCollision adds each collider at most once, so a single Remove clears it.
            if ( m_CurrentlyCollidingWith.Contains( col.collider ) )
            {
                m_CurrentlyCollidingWith.Remove( col.collider );
            }
        }

        /// <summary>
        /// Handles when a collision happens
        /// </summary>
        /// <param name="col"></param>
        public virtual void OnCollision( Collision2D col )
        {
            // Contact is recorded even before the run starts, so a contact that already exists
            // counts toward the slowdown once movement begins.
            if (!m_CurrentlyCollidingWith.Contains(col.collider) )
            {
                m_CurrentlyCollidingWith.Add(col.collider);
            }

            if ( m_HasStarted )
            {
                // The goal is tested first, so a goal on an instant-kill layer still counts as
                // success. The layer test holds only when the collider's layer bit is already in
                // the mask: with mask 8 (layer 3), a layer-3 object gives 8|8 == 8, while a
                // layer-4 object gives 24 ≠ 8.
                if ( col.collider == m_Goal )
                {
                    OnSuccess();
                }
                else if ( m_InstantKillLayer == ( m_InstantKillLayer | ( 1 << col.gameObject.layer ) ) )
                {
                    OnInstantDeathCollision();
                }
            }
        }

        /// <summary>
        /// Handles triggers for this gamesession
        /// </summary>
        /// <param name="col"></param>
        public virtual void OnTrigger( Collider2D col )
        {
            if ( m_HasStarted )
            {
                // Triggers follow the same goal and layer rules but never enter
                // m_CurrentlyCollidingWith, so they don't slow movement.
                if ( col == m_Goal )
                {
                    OnSuccess();
                }
                else if ( m_InstantKillLayer == ( m_InstantKillLayer | ( 1 << col.gameObject.layer ) ) )
                {
                    OnInstantDeathCollision();
                }
            }
        }

        /// <summary>
        /// Called when the gameSession is succesful
        /// </summary>
        public virtual void OnSuccess()
        {
            // Clearing m_HasStarted stops Move and MoveCamera and makes later contacts ignored, so
            // the collision and camera checks can't report a second result.
            m_HasStarted = false;
            m_PlayState.OnSuccess();
        }

        /// <summary>
        /// Called when the gamesession has failed
        /// </summary>
        public virtual void OnFail()
        {
            m_HasStarted = false;
            m_PlayState.OnFail();
        }

        /// <summary>
        /// Used for resetting the state of this controller
        /// </summary>
        public virtual void ResetState()
        {
            // Removing a handler that was never added is a no-op for C# delegates, so touches are
            // unsubscribed unconditionally.
            UnregisterTouches();
            m_CurrentlyCollidingWith.Clear();
            // UnregisterCollisions dereferences m_CollidableComponent, so it runs only when an
            // earlier RegisterCollisions set it.
            if (m_CollidableComponent != null)
            {
                UnregisterCollisions();
            }

            if (m_Level != null)
            {
                m_Level.SetActive(false);
                m_Level = null;
            }

            // m_StartAnchor is non-null only after SetState, so this returns the object and anchor
            // to the last round's start and then forgets the anchor.
            if (m_StartAnchor != null)
            {
                m_MovingObject.transform.position = m_StartAnchor.position;
                m_FollowAnchor.transform.position = m_StartAnchor.position;
                m_LastTargetPosition = m_FollowAnchor.position;
                m_StartAnchor = null;
            }

            if (m_MovingObjectVisuals != null)
            {
                m_MovingObjectVisuals.position = m_OriginalPositionMovingObjectVisuals;
                m_MovingObjectVisuals = null;
            }

            // Drops the one-shot OnPlayBegins subscription in case the play state never began.
            m_PlayState.m_OnStateBegin -= OnPlayBegins;

            m_HintTapCount = 0;

            // Anchor and target end on the object's current position whether or not a start anchor
            // existed, so the next held touch steers from here.
            m_FollowAnchor.position = m_MovingObject.position;
            m_LastTargetPosition = m_MovingObject.position;

            ResetMainCamera();
        }

        /// <summary>
        /// Called when the object collides with an instant kill thing
        /// </summary>
        protected virtual void OnInstantDeathCollision()
        {

            // Only clears m_HasStarted, which freezes Move and MoveCamera; unlike OnFail it does
            // not notify m_PlayState.
            m_HasStarted = false;
        }

        /// <summary>
        /// Called when the playState has begun stopped
        /// </summary>
        /// <param name="state"></param>
        protected virtual void OnPlayBegins( State state )
        {
            m_HasStarted = true;
            // Unsubscribes itself, so it runs once for each subscription SetState makes.
            m_PlayState.m_OnStateBegin -= OnPlayBegins;
            m_LerpSpeedTimer = 0;
        }

        /// <summary>
        /// Method for loading configuration
        /// </summary>
        protected void LoadConfigs()
        {
            m_Config = ConfigLoader.Instance.HoldToFlyConfig[MicroGameConfigKey];
        }

        /// <summary>
        /// Method for setting the state of this controller
        /// </summary>
        protected virtual void SetState( AssetVisual visuals, int difficultyIndex )
        {
            RegisterCollisions();

            m_PlayState.m_OnStateBegin += OnPlayBegins;

            // This anchor from the visuals is a fallback: LoadLevel replaces it when the level has
            // its own StartPosition child, so LoadLevel must come after this line.
            m_StartAnchor = visuals.GetAsset<Transform>( START_POSITION_KEY );

            LoadLevel( difficultyIndex, visuals );

            // Out-of-range difficulties reuse the nearest entry: with three speeds, difficulty 5
            // reads index 2 and -1 reads index 0.
            m_ForwardSpeed = m_Config.ForwardSpeed[Mathf.Clamp( difficultyIndex, 0, m_Config.ForwardSpeed.Count - 1 )];

            m_MovingObject.transform.position = m_StartAnchor.position;

            m_FollowAnchor.transform.position = m_StartAnchor.position;

            m_LastTargetPosition = m_FollowAnchor.position;
        }

        protected void RegisterCollisions()
        {
            if (m_CollidableComponent == null )
            {
                // Fetched lazily from the moving object; UnregisterCollisions nulls it, so each
                // registration fetches it again.
                m_CollidableComponent = m_MovingObject.GetComponent<CollidableComponent>();
            }

            m_CollidableComponent.m_OnCollisionEnter2D += OnCollision;
            m_CollidableComponent.m_OnTriggerEnter2D += OnTrigger;
            m_CollidableComponent.m_OnCollisionExit2D += OnCollidionEnd;
        }

        protected void UnregisterCollisions()
        {
            m_CollidableComponent.m_OnCollisionEnter2D -= OnCollision;
            m_CollidableComponent.m_OnTriggerEnter2D -= OnTrigger;
            m_CollidableComponent.m_OnCollisionExit2D -= OnCollidionEnd;

            m_CollidableComponent = null;
        }

        protected void ResetMainCamera()
        {
            if (m_MainCameraTransform != null)
            {
                m_MainCameraTransform.position = m_OriginalCameraPosition;
                m_MainCameraTransform = null;
            }
        }

        protected void CameraSetup(int difficulty)
        {
            Camera mainCam = CameraManager.Instance.MainCamera;

            m_MainCameraTransform = mainCam.transform;
            m_OriginalCameraPosition = m_MainCameraTransform.position;

            // Half the view width; for example, size 5 at a 16:9 aspect gives about 8.89.
            float camHorSize = mainCam.orthographicSize * mainCam.aspect;

            // Half-width the same camera would have at 4:3, which is 6.67 in that example.
            float expectedCamHorSize = mainCam.orthographicSize * 1.3333f; // 4:3 ratio

            float horSizeDifference = camHorSize - expectedCamHorSize;

            m_ScreenInstantKillOffset = camHorSize;

            m_MainCameraTransform.position += Vector3.right * m_Config.CameraStartOffset[Mathf.Clamp( difficulty, 0, m_Config.CameraStartOffset.Count - 1 )];

            // Shifting right by the difference (2.22 in the example) keeps the left edge where a
            // 4:3 screen puts it, so a wider screen shows extra room ahead of the object, not
            // behind it.
            m_MainCameraTransform.position += Vector3.right * horSizeDifference;
        }

        /// <summary>
        /// Used so that the touches are done
        /// </summary>
        protected void RegisterTouches()
        {
            // Unsubscribing first stops repeated calls from adding each handler twice.
            UnregisterTouches();

            m_TouchController.m_OnTouchBeganAction += OnTouchBegan;
            m_TouchController.m_OnTouchEndedAction += OnTouchEnded;
            m_TouchController.m_OnTouchMovedAction += OnTouchMoved;
        }

        /// <summary>
        /// Unregisters touches for this controller.
        /// </summary>
        protected void UnregisterTouches()
        {
            m_TouchController.m_OnTouchBeganAction -= OnTouchBegan;
            m_TouchController.m_OnTouchEndedAction -= OnTouchEnded;
            m_TouchController.m_OnTouchMovedAction -= OnTouchMoved;
        }

        /// <summary>
        /// Assigns the visual references for this controller
        /// </summary>
        /// <param name="visuals"></param>
        protected virtual void AssignVisualReferences( AssetVisual visuals )
        {
            m_MovingObjectVisuals = visuals.GetAsset<Transform>( MOVING_OBJECT_VISUAL_NAME );
            // Saved so ResetState can return the visuals after FixedUpdate has moved them.
            m_OriginalPositionMovingObjectVisuals = m_MovingObjectVisuals.position;
        }

        protected virtual void LoadLevel( int difficultyIndex, AssetVisual visuals )
        {
            // The key is, for example, "Level_2" for difficulty 2. Unlike the config lists this
            // index is not clamped, so a level asset must exist for every difficulty passed in.
            m_Level = visuals.GetAsset<Transform>( string.Format( LEVEL_VISUAL_KEY_FORMAT, difficultyIndex ) ).gameObject;
            m_Level.SetActive( true );

            Transform startingPos = m_Level.transform.Find( START_POSITION_KEY );
            if ( startingPos != null )
            {
                m_StartAnchor = startingPos;
            }

            Transform colliderHolder = m_Level.transform.Find( COLLIDERS_KEY );
            // Replaces the serialized m_Goal with the BoxCollider2D on the level's Colliders/Goal
            // child. That collider is what OnCollision, OnTrigger and the length and duration
            // calculations compare against.
            m_Goal = colliderHolder.transform.Find( GOAL_COLLIDER_KEY ).GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// Callback for when a touch on this controller begins
        /// </summary>
        /// <param name="evt">Evt that triggered this callback</param>
        protected virtual void OnTouchBegan( TouchEvent evt )
        {
            // Any touch hides the hand hint before holding begins.
            m_PlayState.StopHint();
            m_IsHoldingButton = true;
        }

        /// <summary>
        /// Callback for when a touch on this controller is moved
        /// </summary>
        /// <param name="evt">Evt that triggered this callback</param>
        protected virtual void OnTouchMoved( TouchEvent evt )
        {
            // Move events also set holding, so holding is on even if only move events arrive.
            m_IsHoldingButton = true;
        }

        /// <summary>
        /// Callback for when a touch on this controller is ended
        /// </summary>
        /// <param name="evt">Evt that triggered this callback</param>
        protected virtual void OnTouchEnded( TouchEvent evt )
        {
            m_IsHoldingButton = false;
        }

        /// <summary>
        /// Method for moving this controller
        /// </summary>
        protected void Move()
        {
            if (!m_HasStarted)
            {
                return;
            }

            if (m_IsHoldingButton)
            {
                // The target is the sum of the follow anchor's and camera's positions, taken only
                // while held.
                m_LastTargetPosition = m_FollowAnchor.position + m_MainCameraTransform.position;
            }

            if (m_OnlyFollowVertical)
            {
                Vector3 currentPos = m_MovingObject.position;
                Vector3 targetPosition = currentPos;
                targetPosition.y = m_LastTargetPosition.y;

                // Vector3.Lerp clamps its factor to 0..1. With a fixedDeltaTime of 0.02 and an
                // m_FollowSpeed of 10 the factor is 0.2, closing 20% of the y gap each step, or
                // 0.06 while colliding. A product above 1 snaps straight to the target y.
                float speedScaler = m_FollowSpeed;

                //if we are collidiing smaller velocity
                if (m_CurrentlyCollidingWith.Count > 0)
                {
                    speedScaler *= MAX_VELOCITY_COLLIDING_SCALER;
                }

                Vector3 newPos = Vector3.Lerp(currentPos, targetPosition, Time.fixedDeltaTime * speedScaler);
                // Per step x moves the same distance MoveCamera scrolls the camera.
                newPos += Vector3.right * m_ForwardSpeed * Time.fixedDeltaTime;

                m_MovingObject.MovePosition(newPos);
                return;
            }

            Vector3 currentPosition = m_MovingObject.position;
            Vector3 targetPos = m_LastTargetPosition;
            targetPos.z = currentPosition.z;

            Vector3 diff = targetPos - currentPosition;
            float distance = diff.magnitude;
            Vector3 newPosition = currentPosition;

            float velocityScaler = m_FollowSpeed * MAX_VELOCITY_SCALER;

            //If we need to go back, then reduce the scaler
            if (targetPos.x < currentPosition.x)
            {
                // When the target lies behind, the top speed drops by the forward speed.
                velocityScaler -= m_ForwardSpeed;
            }

            // Example: an m_FollowSpeed of 0.1 gives a scaler of 20 and a threshold of 10, so
            // beyond 10 units the object moves at 20 units per second.
            if (distance > velocityScaler * 0.5f)
            {
                newPosition = currentPosition + diff.normalized * velocityScaler * Time.fixedDeltaTime;
            }
            else
            {
                // Below the threshold the speed blends from distance×5 up to the scaler: at
                // distance 2 it is Lerp(10, 20, 0.2) = 12, or 0.24 units per 0.02 s step.
                newPosition = currentPosition + diff.normalized * Mathf.Lerp(distance * 5, velocityScaler, distance / (velocityScaler * 0.5f)) * Time.fixedDeltaTime;
            }

            m_MovingObject.MovePosition(newPosition);
        }

        protected virtual void MoveCamera()
        {
            if (!m_HasStarted || m_MainCameraTransform == null)
            {
                return;
            }

            // The camera advances the forward speed times fixedDeltaTime each step.
            m_MainCameraTransform.position += Vector3.right * (m_ForwardSpeed * Time.fixedDeltaTime);

            // Fails once the screen's left edge, camera x minus half the width, passes the
            // object's x.
            if (m_MainCameraTransform.position.x - m_ScreenInstantKillOffset > m_MovingObject.transform.position.x)
            {
                OnScreenCaughtUp();
            }
        }

        protected virtual void OnScreenCaughtUp()
        {
            OnFail();
        }

        protected void CalculateLevelLength()
        {
            // Horizontal distance from the start anchor to the goal.
            m_LevelLength = m_Goal.transform.position.x - m_StartAnchor.position.x;
        }

        protected void CalculateLevelDuration()
        {
            // Example: goal x 50 and camera at 10 with half-width 8 put the left edge at 2, and a
            // forward speed of 6 gives (50 − 2) / 6 = 8 seconds. The forward speed must be
            // non-zero.
            m_LevelDuration = ( m_Goal.transform.position.x - ( m_MainCameraTransform.position.x - m_ScreenInstantKillOffset ) ) / m_ForwardSpeed;
        }
    }
}
