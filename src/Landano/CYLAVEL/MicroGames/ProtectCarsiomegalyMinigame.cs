/*
 * Runs a block-the-projectiles micro game. ProtectPlayingState's begin event makes
 * ProtectController throw pooled ProtectProjectile objects on a timer, each from a random start
 * box to a random end box, while touch events keep a blocking object on a follow anchor. Each
 * projectile moves itself in FixedUpdate and reports back through OnHit when its timer ends or
 * when it touches the blocker at its hit ratio; an unblocked projectile makes the controller call
 * the play state's OnFail. Throwing stops once the controller is no longer playing, the state is
 * done, or too little state time remains for a full flight. ProtectedFailState and
 * ProtectSuccessState each wait a fixed delay before showing a generic animation.
 */
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.Configurations;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Owns the blocker, the projectile pool and the throw timer. Subclasses change throw behaviour
    /// through the virtual properties below (size range, rotation, hit ratio, removal, first-throw
    /// positions) and through the OnTrow and OnHit hooks.
    /// </summary>
    public class ProtectController : MonoBehaviour
    {
        private const string BLOCKING_OBJECT_KEY = "BlockingObject";
        protected const string BLOCKING_OBJECT_COLLIDER_KEY = "BlockingObjectCollider";

        protected const string PROJECTILE_HOLDER_KEY = "ProjectileHolder";

        /// <summary>
        /// x is the scale at the start of a flight and y the scale at its end; Move lerps between
        /// them by the eased ratio.
        /// </summary>
        private readonly Vector2 PROJECTILE_MIN_MAX_SIZE = new Vector2(0.3f, 1f);

        /// <summary>
        /// Eased progress from which touching the blocker ends a flight early; at 1, an early end
        /// can only happen once the eased progress reaches the end.
        /// </summary>
        private const float HIT_FROM_RATIO = 1f;

        private const bool REMOVE_ON_HIT_DEFAULT = true;

        [SerializeField] protected ProtectPlayingState m_PlayState;
        [SerializeField] protected DragTouchController m_TouchController;
        [SerializeField] protected Transform m_FollowAnchor;
        [SerializeField] protected List<BoxCollider2D> m_EndLocations;
        [SerializeField] protected List<BoxCollider2D> m_StartLocations;
        [SerializeField] protected Transform m_HandHintAnchor;

        [Header("Settings")]
        [SerializeField] protected bool m_DisableBlockerOnFingerUp;
        /// <summary>
        /// Set true by every FixedUpdate and false on touch begin, so it tells OnTouchEnded whether
        /// a physics step has run since the blocker was enabled.
        /// </summary>
        protected bool m_HasEnabledOneFrame;
        /// <summary>
        /// Asks the next FixedUpdate to hide the blocker.
        /// </summary>
        protected bool m_DisableBlockerOnNextFrame;

        protected Transform m_BlockingObject;
        protected Collider2D m_BlockingObjectCollider;

        protected ProtectConfig.ProtectConfigData m_Config;

        protected Timer m_Timer;

        protected TelraTia.SeededRandom.Random m_Random;

        protected int m_CurrentDifficultyIndex;

        /// <summary>
        /// End box used by the last throw, or -1 before any throw, so that two throws in a row
        /// avoid the same end box when more than one exists.
        /// </summary>
        protected int m_PreviousTrowBoxIndex = -1;

        protected List<ProtectProjectile> m_Projectiles = new List<ProtectProjectile>();

        /// <summary>
        /// Captured on the first AssignVisualReferences only and restored on every later one, so
        /// repeated Initialize calls start the blocker from its first pose.
        /// </summary>
        protected Vector3? m_BlockingObjectOriginalPosition;
        protected Vector3? m_BlockingObjectOriginalRotation;

        protected bool m_IsPlaying;

        protected ProtectContext m_Context;

        /// <summary>
        /// Prepared one throw ahead: StartThrowing sets them for the first throw, and each
        /// TrowProjectile sets them for the next.
        /// </summary>
        protected Vector3 m_ProjectileStartPosition;
        protected Vector3 m_ProjectileEndPosition;

        public virtual string MicroGameConfigKey => "HeartAttack";

        protected virtual float ProjectileRotationOverTime => 0f;

        protected virtual Vector2 MinMaxProjectileSize => PROJECTILE_MIN_MAX_SIZE;

        protected virtual float HitFromRatio => HIT_FROM_RATIO;

        protected virtual bool RemoveProjectileOnHit => REMOVE_ON_HIT_DEFAULT;

        /// <summary>
        /// The difficulty's throw interval doubles as the wait before the first throw when the hand
        /// hint is shown.
        /// </summary>
        protected float FirstProjectileDelayForHint => m_Config.ProjectileInterval[m_CurrentDifficultyIndex];

        /// <summary>
        /// When both return values, the first throw at difficulty 0 uses these fixed positions
        /// instead of random boxes; if either is null, the random boxes are used.
        /// </summary>
        protected virtual Vector3? FTUXProjectileStartPosition => null;
        protected virtual Vector3? FTUXProjectileEndPosition => null;

        /// <summary>
        /// Drives the throw timer each frame; the timer's callback is what fires TrowProjectile.
        /// </summary>
        protected virtual void Update()
        {
            if(m_Timer != null)
            {
                m_Timer.Update();
            }
        }

        /// <summary>
        /// Steps every pooled projectile, including inactive ones, which ignore the call.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            for(int i = 0; i < m_Projectiles.Count; i++)
            {
                m_Projectiles[i].Update();
            }

            //disable blocking object on finger up
            if(m_DisableBlockerOnFingerUp)
            {
                // Marks that a physics step has passed since the last touch began; a deferred hide
                // requested by OnTouchEnded is carried out here, on the step after the finger
                // lifted.
                m_HasEnabledOneFrame = true;

                if(m_DisableBlockerOnNextFrame)
                {
                    m_DisableBlockerOnNextFrame = false;

                    m_BlockingObject.gameObject.SetActive(false);
                    m_BlockingObjectCollider.enabled = false;
                }
            }
        }

        /// <summary>
        /// Must run before the play state begins, because StartThrowing needs the random, timer,
        /// config and context set here. Unsubscribing before subscribing keeps a single handler
        /// when Initialize is called again on the same controller.
        /// </summary>
        public virtual void Initialize(ProtectContext context, AssetVisual visuals, int difficultyIndex, TelraTia.SeededRandom.Random random)
        {
            m_Context = context;
            m_PreviousTrowBoxIndex = -1;

            m_Random = random;
            m_Timer = new Timer(0f, false);

            m_CurrentDifficultyIndex = difficultyIndex;

            //register for state changes
            m_PlayState.m_OnStateBegin -= StartThrowing;
            m_PlayState.m_OnStateBegin += StartThrowing;

            m_PlayState.m_OnSuccess -= OnSuccess;
            m_PlayState.m_OnSuccess += OnSuccess;

            LoadConfigs();

            // ResetState drops the old pool and touch handlers. AssignVisualReferences then builds
            // a new pool from the visuals, and SetState re-registers touches.
            ResetState();
            AssignVisualReferences(visuals);
            SetState(visuals, difficultyIndex);
        }

        public virtual void OnBegin()
        {

        }

        /// <summary>
        /// Called through the play state's m_OnSuccess. Clearing m_IsPlaying makes the next pending
        /// TrowProjectile return without restarting the timer, which ends the throw chain.
        /// </summary>
        public virtual void OnSuccess()
        {
            m_IsPlaying = false;
        }

        /// <summary>
        /// Reached from OnHit when a projectile ends unblocked; it stops the throw chain before
        /// telling the play state the game was lost.
        /// </summary>
        public virtual void OnFail()
        {
            m_IsPlaying = false;

            m_PlayState.OnFail();
        }

        /// <summary>
        /// Each pooled projectile is cleared, which releases its collider, before the list is
        /// emptied, so none of the old instances is stepped again.
        /// </summary>
        public virtual void ResetState()
        {
            //reset projectiles
            foreach (ProtectProjectile t in m_Projectiles)
            {
                t.ClearData();
            }

            m_Projectiles.Clear();

            UnregisterTouches();
        }

        protected void LoadConfigs()
        {
            // Indexed by MicroGameConfigKey, so a subclass that overrides the key reads a
            // different config entry.
            m_Config = Singleton<ConfigLoader>.Instance.ProtectConfig[MicroGameConfigKey];
        }

        protected void SetState(AssetVisual visuals, int difficultyIndex)
        {
            RegisterTouches();
        }

        /// <summary>
        /// Removing the handlers first keeps each one subscribed once, even when this is called
        /// repeatedly. With m_DisableBlockerOnFingerUp set, the blocker starts hidden with its
        /// collider off until the first touch.
        /// </summary>
        protected void RegisterTouches()
        {
            UnregisterTouches();

            //register input events
            m_TouchController.m_OnTouchBeganAction += OnTouchBegan;
            m_TouchController.m_OnTouchEndedAction += OnTouchEnded;
            m_TouchController.m_OnTouchMovedAction += OnTouchMoved;

            //disable blocking obj
            if (m_DisableBlockerOnFingerUp)
            {
                m_HasEnabledOneFrame = false;
                m_DisableBlockerOnNextFrame = false;

                m_BlockingObject.gameObject.SetActive(false);
                m_BlockingObjectCollider.enabled = false;
            }
        }

        protected void UnregisterTouches()
        {
            m_TouchController.m_OnTouchBeganAction -= OnTouchBegan;
            m_TouchController.m_OnTouchEndedAction -= OnTouchEnded;
            m_TouchController.m_OnTouchMovedAction -= OnTouchMoved;
        }

        /// <summary>
        /// The touch event itself is not read; the blocker copies m_FollowAnchor's position and
        /// rotation.
        /// </summary>
        protected virtual void OnTouchBegan(TouchEvent evt)
        {
            //enable blocking obj
            if (m_DisableBlockerOnFingerUp)
            {
                m_HasEnabledOneFrame = false;

                m_BlockingObject.gameObject.SetActive(true);
                m_BlockingObjectCollider.enabled = true;
            }

            m_BlockingObject.position = m_FollowAnchor.position;
            m_BlockingObject.rotation = m_FollowAnchor.rotation;
        }

        protected virtual void OnTouchMoved(TouchEvent evt)
        {
            m_BlockingObject.position = m_FollowAnchor.position;
            m_BlockingObject.rotation = m_FollowAnchor.rotation;
        }

        /// <summary>
        /// If a FixedUpdate has run since the touch began, hiding is deferred to the next
        /// FixedUpdate; if none has run, the blocker is hidden right away.
        /// </summary>
        protected virtual void OnTouchEnded(TouchEvent evt)
        {
            //disable blocking obj
            if (m_DisableBlockerOnFingerUp)
            {
                //don't disable in the frame it was enabled
                if (m_HasEnabledOneFrame)
                {
                    m_DisableBlockerOnNextFrame = true;
                }
                else
                {
                    m_DisableBlockerOnNextFrame = false;

                    m_BlockingObject.gameObject.SetActive(false);
                    m_BlockingObjectCollider.enabled = false;
                }
            }
        }

        protected virtual void AssignVisualReferences(AssetVisual visuals)
        {
            // The collider is fetched first because CreateProjectilePool hands it to every
            // projectile as the target it tests contact against.
            AssignBlockingObjectCollider(visuals);
            m_BlockingObject = visuals.GetAsset<Transform>(BLOCKING_OBJECT_KEY);

            if(m_BlockingObjectOriginalPosition == null)
            {
                // Position is cached in world space, and rotation as local euler angles.
                m_BlockingObjectOriginalPosition = m_BlockingObject.transform.position;
            }
            m_BlockingObject.position = m_BlockingObjectOriginalPosition.Value;

            if (m_BlockingObjectOriginalRotation == null)
            {
                m_BlockingObjectOriginalRotation = m_BlockingObject.transform.localEulerAngles;
            }
            m_BlockingObject.localEulerAngles = m_BlockingObjectOriginalRotation.Value;

            // Left visible here; RegisterTouches, called afterwards from SetState, hides it again
            // when m_DisableBlockerOnFingerUp is set.
            m_BlockingObject.gameObject.SetActive(true);

            CreateProjectilePool(visuals);
        }

        protected virtual void CreateProjectilePool(AssetVisual visuals)
        {
            var holder = visuals.GetAsset<Transform>(PROJECTILE_HOLDER_KEY).gameObject;

            // The holder itself and inactive children are included. Only objects with both a
            // LandanoSprite and a BoxCollider2D join the pool, and the pool size is fixed here.
            var projectiles = holder.GetComponentsInChildren<Transform>(true);

            // Rebuilds the pool from scratch on each call; objects lacking either component are
            // skipped.
            m_Projectiles.Clear();

            for (int i = 0; i < projectiles.Length; i++)
            {
                var sprite = projectiles[i].GetComponent<LandanoSprite>();
                var collider = projectiles[i].GetComponent<BoxCollider2D>();

                if (sprite != null && collider != null)
                {
                    // Each projectile's target is the blocker collider, so a hit in
                    // ProtectProjectile means touching the blocker.
                    var projectile = new ProtectProjectile(collider, sprite, m_BlockingObjectCollider);

                    m_Projectiles.Add(projectile);
                }
            }
        }

        protected virtual void AssignBlockingObjectCollider(AssetVisual visuals)
        {
            m_BlockingObjectCollider = visuals.GetAsset<BoxCollider2D>(BLOCKING_OBJECT_COLLIDER_KEY);
        }

        /// <summary>
        /// Handler for the play state's begin event. With the hand hint, the first throw waits one
        /// throw interval; otherwise it happens at once. Each throw then restarts the timer for the
        /// next.
        /// </summary>
        protected virtual void StartThrowing(State state)
        {
            m_IsPlaying = true;

            DetermineNextProjectilePosition(true);

            var willShowHandHint = m_Context.ShouldShowHandHint;

            //start throwing
            if (willShowHandHint)
            {
                m_Timer.Start(FirstProjectileDelayForHint);
                m_Timer.m_OnDone = TrowProjectile;
            }
            else
            {
                TrowProjectile();
            }
        }

        protected void DetermineNextProjectilePosition(bool isFirstProjectile = false)
        {
            // Fixed first-throw positions apply only to the first throw at difficulty 0, and only
            // when a subclass supplies both.
            if (m_CurrentDifficultyIndex == 0 && isFirstProjectile)
            {
                if (FTUXProjectileStartPosition != null)
                {
                    if (FTUXProjectileEndPosition != null)
                    {
                        m_ProjectileStartPosition = FTUXProjectileStartPosition.Value;
                        m_ProjectileEndPosition = FTUXProjectileEndPosition.Value;
                        return;
                    }
                }
            }

            var startBox = m_StartLocations[m_Random.Range(0, m_StartLocations.Count)];
            m_ProjectileStartPosition = GetRandomPosition(startBox);

            // Worked case: with 4 end boxes, previous index 3 and a draw of 3, an added offset of
            // 2 gives 5, which wraps to 1.
            var randomBoxIndex = m_Random.Range(0, m_EndLocations.Count);
            if (randomBoxIndex == m_PreviousTrowBoxIndex && m_EndLocations.Count > 1)
            {
                randomBoxIndex += m_Random.Range(1, m_EndLocations.Count - 1); //1 to prevent +0
                if (randomBoxIndex >= m_EndLocations.Count)
                {
                    randomBoxIndex -= m_EndLocations.Count;
                }
            }
            m_PreviousTrowBoxIndex = randomBoxIndex;
            var endBox = m_EndLocations[randomBoxIndex];
            m_ProjectileEndPosition = GetRandomPosition(endBox);
        }

        protected virtual void TrowProjectile()
        {
            // Returning here does not restart the timer, so once any check fails, no further
            // throws are scheduled.
            if (!m_IsPlaying || m_PlayState.IsDone || !m_PlayState.CanThrowNextProjectile)
            {
                return;
            }

            //start timer for next projectile
            m_Timer.Start(m_Config.ProjectileInterval[m_CurrentDifficultyIndex]);
            m_Timer.m_OnDone = TrowProjectile;

            ProtectProjectile projectile = null;

            //search avail projectile instance
            foreach (var p in m_Projectiles)
            {
                if (p != null && !p.IsActive)
                {
                    projectile = p;
                    break;
                }
            }

            if (projectile != null)
            {
                //init and set in motion
                projectile.Init(m_ProjectileStartPosition, m_ProjectileEndPosition, MinMaxProjectileSize, m_Config.ProjectileDuration[m_CurrentDifficultyIndex], ProjectileRotationOverTime, OnHit, HitFromRatio, RemoveProjectileOnHit);
                // Init leaves the projectile inactive, so Activate must follow it for FixedUpdate
                // to move it.
                projectile.Activate();

                OnTrow(projectile);
            }
            else
            {
                DCDebudge.LogError("No available projectiles in pool. This should NOT happen. Make a bigger pool. Pool size is: " + m_Projectiles.Count);
            }

            //prepare for next
            DetermineNextProjectilePosition();
        }

        protected virtual void OnTrow(ProtectProjectile projectile)
        {
            //do nothing
        }

        /// <summary>
        /// Every projectile reports here at the end of its flight; one that was not touching the
        /// blocker at that moment fails the game.
        /// </summary>
        protected virtual void OnHit(ProtectProjectile projectile)
        {
            if (!projectile.IsBlocked)
            {
                OnFail();
            }
        }

        /// <summary>
        /// x and y are drawn independently within the box's world bounds. z is 0, and projectile
        /// Init replaces it with the projectile's own z.
        /// </summary>
        protected Vector3 GetRandomPosition(BoxCollider2D box)
        {
            var bounds = box.bounds;

            return new Vector3(m_Random.Range(bounds.min.x, bounds.max.x), m_Random.Range(bounds.min.y, bounds.max.y), 0);
        }
    }

    /// <summary>
    /// Fail state lasting STATE_DURATION. Its own timer, advanced in UpdateState, triggers the
    /// generic fail animation DELAY_FOR_GENERIC_DISPLAY after OnBegin.
    /// </summary>
    public class ProtectedFailState : MicroGameFailState
    {
        private const float STATE_DURATION = 1.5f;
        private const float DELAY_FOR_GENERIC_DISPLAY = 1f;

        private Timer m_Timer = new Timer(0f, false);

        protected override float StateDuration => STATE_DURATION;

        protected override void Awake()
        {
            base.Awake();

            // The callback is set once here, so each OnBegin only restarts the timer.
            m_Timer.m_OnDone = OnAnimShown;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_Timer.Start(DELAY_FOR_GENERIC_DISPLAY);
        }

        public override void UpdateState()
        {
            base.UpdateState();

            m_Timer.Update();
        }

        private void OnAnimShown()
        {
            TriggerGenericFailAnimation();
        }
    }

    /// <summary>
    /// Play state whose duration and remaining-time check come from the protect config entry for
    /// the context's key and difficulty; it relays success to the controller through m_OnSuccess.
    /// </summary>
    public class ProtectPlayingState : MicroGamePlayState
    {
        [SerializeField] protected ProtectController m_ProtectController;

        public System.Action m_OnSuccess;

        protected override float StateDuration
        {
            get
            {
                if (m_MicroGameContext != null)
                {
                    var context = m_MicroGameContext as ProtectContext;

                    var config = Singleton<ConfigLoader>.Instance.ProtectConfig[context.MicroGameConfigKey];

                    // Difficulty is clamped to the list's range. For example, difficulty 5 with
                    // three entries reads index 2, and a negative difficulty reads index 0.
                    return config.StateDuration[Mathf.Clamp(context.Difficulty, 0, config.StateDuration.Count - 1)];
                }
                //default
                return base.StateDuration;
            }
        }

        public bool CanThrowNextProjectile
        {
            get
            {
                if (m_MicroGameContext != null)
                {
                    var context = m_MicroGameContext as ProtectContext;

                    var config = Singleton<ConfigLoader>.Instance.ProtectConfig[context.MicroGameConfigKey];

                    // A throw is allowed only while more state time remains than one flight lasts.
                    // For example, with a flight duration of 2 and 1.5 left, no throw happens.
                    return m_StateTimer.TimeLeft > config.ProjectileDuration[Mathf.Clamp(context.Difficulty, 0, config.ProjectileDuration.Count - 1)];
                }
                //cant throw
                return false;
            }
        }

        public override void OnBegin()
        {
            base.OnBegin();
            m_ProtectController.OnBegin();
        }

        public void OnFail()
        {
            // Routes a failure detected by the controller into the base state's failure handling.
            OnMicroGameFailed();
        }

        protected override void OnMicroGameSucceeded()
        {
            base.OnMicroGameSucceeded();

            // Notifies the controller, which subscribed in Initialize, so that it stops throwing.
            if (m_OnSuccess != null)
            {
                m_OnSuccess();
            }
        }
    }

    /// <summary>
    /// Not a component: it wraps one pooled sprite and its box collider. Over a timer-driven
    /// lifetime it flies from start to end or along a Bezier path, growing and optionally spinning,
    /// and reports once through its done callback.
    /// </summary>
    public class ProtectProjectile
    {
        private const float HIT_FROM_RATIO = 1f;

        private const bool REMOVE_ON_HIT_DEFAULT = true;

        protected BezierPath m_Path;
        protected Vector3 m_StartPosition;
        protected Vector3 m_EndPosition;
        protected float m_Lifetime;
        protected float m_RotationOverTime;
        protected Ease m_EaseType;

        protected BoxCollider2D m_Collider;
        protected Collider2D m_TargetCollider;

        protected LandanoSprite m_Sprite;

        /// <summary>
        /// Delegate for m_EaseType, built in BaseInit and passed to EaseManager.Evaluate on each
        /// step.
        /// </summary>
        protected EaseFunction m_CustomEaseFunction;

        protected bool m_IsActive;

        protected enum eMovementType
        {
            START_TO_END,
            BEZIER_PATH,
        }

        protected eMovementType m_MovementType;

        //private timer stuff
        protected Timer m_Timer = new Timer(0f, false);

        protected System.Action<ProtectProjectile> m_OnDone;

        protected float m_HitFromRatio = HIT_FROM_RATIO;

        /// <summary>
        /// Set by Freeze and cleared by BaseInit; while it is set, Update neither advances the
        /// timer nor moves the projectile.
        /// </summary>
        protected bool m_IsFrozen;

        /// <summary>
        /// Eased flight progress from GetRatio, 0 at launch; CanHit compares it with
        /// m_HitFromRatio.
        /// </summary>
        protected float m_Ratio;

        protected Vector2 m_MinMaxSize = Vector2.one;

        protected bool m_RemoveOnHit = REMOVE_ON_HIT_DEFAULT;

        protected float m_Scale = 1f;

        public ProtectProjectile(BoxCollider2D collider, LandanoSprite sprite, Collider2D target)
        {
            m_Sprite = sprite;
            // Pooled projectiles start hidden until Activate.
            m_Sprite.gameObject.SetActive(false);

            m_Collider = collider;

            m_TargetCollider = target;
        }

        public bool IsActive => m_IsActive;

        public bool IsBlocked { get; set; }

        public Vector3? HitLocation { get; set; }

        public Vector3 TargetPosition => m_EndPosition;

        public float Ratio => m_Ratio;

        public bool CanHit => (m_Ratio >= m_HitFromRatio);

        public LandanoSprite Visuals => m_Sprite;

        public Transform Transform => m_Collider.transform;

        public void Init(Vector3 startPosition, Vector3 endPosition, Vector2 minMaxSize, float lifetime, float rotationOverTime, System.Action<ProtectProjectile> OnDone, float hitFromRatio = HIT_FROM_RATIO, bool removeOnHit = REMOVE_ON_HIT_DEFAULT, Ease easeType = Ease.Linear)
        {
            m_MovementType = eMovementType.START_TO_END;
            
            m_StartPosition = startPosition;
            // Both endpoints keep the collider's current z, so the flight stays in the
            // projectile's own depth plane whatever z is passed in.
            m_StartPosition.z = m_Collider.transform.position.z;

            m_EndPosition = endPosition;
            m_EndPosition.z = m_Collider.transform.position.z;

            BaseInit(lifetime, rotationOverTime, minMaxSize, OnDone, hitFromRatio, removeOnHit, easeType);
        }

        public void Init(BezierPath path, float lifetime, float rotationOverTime, Vector2 minMaxSize, System.Action<ProtectProjectile> OnDone, float hitFromRatio = HIT_FROM_RATIO, bool removeOnHit = REMOVE_ON_HIT_DEFAULT, Ease easeType = Ease.Linear)
        {
            m_MovementType = eMovementType.BEZIER_PATH;

            m_Path = path;

            BaseInit(lifetime, rotationOverTime, minMaxSize, OnDone, hitFromRatio, removeOnHit, easeType);
        }

        public virtual void SwitchSprite(string sprite)
        {
            m_Sprite.SwitchSprite(sprite);
        }

        public void SetColliderSize(Vector2 size, Vector2 offset)
        {
            m_Collider.size = size;
            m_Collider.offset = offset;
        }

        /// <summary>
        /// Pairs with Init, which leaves m_IsActive false.
        /// </summary>
        public virtual void Activate()
        {
            m_IsActive = true;
            m_Sprite.gameObject.SetActive(true);
        }

        /// <summary>
        /// Besides resetting values, this drops m_Collider, so Move, Reset and IsTargetHit have
        /// nothing to act on afterwards; ResetState removes the instance from the pool straight
        /// after.
        /// </summary>
        public void ClearData()
        {
            //release refs
            m_Path = null;
            m_StartPosition = Vector3.zero;
            m_EndPosition = Vector3.zero;
            m_Collider = null;
            m_Timer.Stop();
            m_Timer.m_OnDone = null;

            //reset values
            m_Lifetime = 0f;
            m_Ratio = 0f;
            m_RotationOverTime = 0f;
            m_EaseType = Ease.Linear;
            m_CustomEaseFunction = null;

            //reset flags
            m_IsActive = false;
        }

        /// <summary>
        /// Advancing the timer may run OnTimerDone, which clears m_IsActive and resets the
        /// transform.
        /// </summary>
        public virtual void Update()
        {
            //check if frozen
            if (m_IsActive && !m_IsFrozen)
            {
                //update timer
                m_Timer.Update();

                //get current ratio for both move and rotate
                m_Ratio = GetRatio();

                //could have been reset in timer
                if (m_IsActive)
                {
                    // Skipping Move after OnTimerDone keeps the reset transform at its local
                    // origin instead of moving it back onto the flight path.
                    Move(m_Ratio);
                    Rotate(m_Ratio);
                }
            }
        }

        public void Freeze()
        {
            m_IsFrozen = true;
        }

        protected virtual void Move(float ratio)
        {
            //get position, is affected by the ratio from the ease
            switch (m_MovementType)
            {
                case eMovementType.START_TO_END:
                    m_Collider.transform.position = Vector3.Lerp(m_StartPosition, m_EndPosition, ratio);
                    break;
                case eMovementType.BEZIER_PATH:
                    m_Collider.transform.position = m_Path.GetPointOnPath(ratio, Space.World);
                    break;
            }

            // Scale grows with the eased ratio; for example, sizes (0.3, 1) at ratio 0.5 give
            // 0.65. The z scale is left as it was.
            m_Scale = Mathf.Lerp(m_MinMaxSize.x, m_MinMaxSize.y, ratio);
            m_Collider.transform.localScale = new Vector3(m_Scale, m_Scale, m_Collider.transform.localScale.z);

            //check for hit
            if (!m_Timer.IsDone && ratio >= m_HitFromRatio && IsTargetHit())
            {
                // Ends the flight early when the blocker is touched at or past m_HitFromRatio
                // while the timer is still running.
                OnTimerDone();
            }
        }

        protected bool IsTargetHit()
        {
            return m_TargetCollider.IsTouching(m_Collider);
        }

        /// <summary>
        /// Sets an absolute z angle, not an increment: a rotation of 360 at ratio 0.5 gives 180
        /// degrees. Zero or negative values leave the rotation untouched.
        /// </summary>
        protected void Rotate(float ratio)
        {
            //only rotate if rotation is over time is not 0
            if (m_RotationOverTime > 0f)
            {
                //get rotation, which is just how far it is from complete, overtime
                m_Collider.transform.eulerAngles = Vector3.forward * ratio * m_RotationOverTime;
            }
        }

        /// <summary>
        /// Hides the sprite and records the last world position as HitLocation, then returns the
        /// collider transform to its parent's origin (keeping local z) with no rotation.
        /// </summary>
        protected virtual void Reset()
        {
            m_Sprite.gameObject.SetActive(false);

            HitLocation = m_Collider.transform.position;

            var z = m_Collider.transform.localPosition.z;
            m_Collider.transform.localPosition = Vector3.forward * z;
            m_Collider.transform.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Reached either from the timer's callback at the end of the lifetime or early from Move.
        /// Blocked means the collider was touching the blocker at that moment. Blocked projectiles,
        /// and every projectile when m_RemoveOnHit is set, are hidden at once; the others go to
        /// PlayHitAnimation.
        /// </summary>
        protected virtual void OnTimerDone()
        {
            //stop timer
            m_Timer.Stop();

            //check hit
            IsBlocked = IsTargetHit();

            //set inactive
            m_IsActive = false;

            //reset projectile
            if (m_RemoveOnHit || IsBlocked)
            {
                Reset();
            }
            else
            {
                PlayHitAnimation();
            }

            //invoke event
            if (m_OnDone != null)
            {
                var cb = m_OnDone;
                // Clearing the callback before invoking it means it runs at most once per Init,
                // even if OnTimerDone is reached again.
                m_OnDone = null;
                cb(this);
            }
        }

        /// <summary>
        /// Reset runs first so the projectile leaves its previous pose; HitLocation, which Reset
        /// has just set, is then cleared again.
        /// </summary>
        protected virtual void BaseInit(float lifetime, float rotationOverTime, Vector2 minMaxSize, System.Action<ProtectProjectile> OnDone, float hitFromRatio = HIT_FROM_RATIO, bool removeOnHit = REMOVE_ON_HIT_DEFAULT, Ease easeType = Ease.Linear)
        {
            //reset everything
            Reset();

            //init
            m_Timer.Start(lifetime);
            m_Timer.m_OnDone = OnTimerDone;
            m_OnDone = OnDone;
            m_RemoveOnHit = removeOnHit;

            //reset values
            m_Ratio = 0f;
            m_IsFrozen = false;
            HitLocation = null;

            m_MinMaxSize = minMaxSize;

            m_HitFromRatio = hitFromRatio;
            m_Lifetime = lifetime;
            m_RotationOverTime = rotationOverTime;
            m_EaseType = easeType;
            m_CustomEaseFunction = EaseManager.ToEaseFunction(m_EaseType);
            m_IsActive = false;
        }

        protected virtual void PlayHitAnimation()
        {
        }

        private float GetRatio()
        {
            // The timer ratio is passed as the time over a duration of 1, so the result is eased
            // progress; for the default Linear ease it equals the timer ratio.
            return EaseManager.Evaluate(m_EaseType, m_CustomEaseFunction, m_Timer.Ratio, 1, 0, 0);
        }
    }

    /// <summary>
    /// Mirrors the fail state: OnBegin starts a timer that UpdateState advances, and when it
    /// finishes the generic success animation is triggered.
    /// </summary>
    public class ProtectSuccessState : MicroGameSuccessState
    {
        private const float STATE_DURATION = 1.5f;
        private const float DELAY_FOR_GENERIC_DISPLAY = 1f;

        private Timer m_Timer = new Timer(0f, false);

        protected override float StateDuration => STATE_DURATION;

        protected override void Awake()
        {
            base.Awake();

            m_Timer.m_OnDone = OnAnimShown;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_Timer.Start(DELAY_FOR_GENERIC_DISPLAY);
        }

        public override void UpdateState()
        {
            base.UpdateState();

            m_Timer.Update();
        }

        private void OnAnimShown()
        {
            TriggerGenericSuccessAnimation();
        }
    }
}
