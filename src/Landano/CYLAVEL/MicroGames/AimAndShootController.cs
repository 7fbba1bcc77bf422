/*
 * Drives an oscillating aimer and a randomly placed target for a tap-to-shoot micro-game, and
 * reports whether a tap lands while the aim point overlaps the target. Initialize reads the named
 * transforms from the visual and draws per-game random values. It then computes the sine phases at
 * which the aim point meets the target's two edges. Each UpdateProgress moves the aim point along
 * a sine between two anchors and refreshes CurrentTimeToTarget from those phases. A tap is judged
 * only while IsHandlingTouches is true, and the result callback fires at most once per Initialize.
 */
using Landano.CYLAVEL.Common;
using TelraTia.SeededRandom;
using System;
using UnityEngine;
using Landano.CYLAVEL.Common.TouchInputs;
using Random = TelraTia.SeededRandom.Random;

namespace Landano.CYLAVEL.MicroGames
{
    public abstract class AimAndShootController : MonoBehaviour, ISeed
    {
        /// <summary>
        /// Asset names that GetVisuals looks up in the micro-game visual; each must exist there for
        /// the casts to yield usable references.
        /// </summary>
        public static class VisualNames
        {
            public const string AIM_PIVOT_NAME = "AimPivot";
            public const string AIM_LOCATION_NAME = "AimLocation";

            public const string AIM_LOCATION_START_ANCHOR_NAME = "AimLocationStartAnchor";
            public const string AIM_LOCATION_END_ANCHOR_NAME = "AimLocationEndAnchor";

            public const string TARGET_NAME = "Target";
            public const string TARGET_START_ANCHOR_NAME = "TargetStartAnchor";
            public const string TARGET_END_ANCHOR_NAME = "TargetEndAnchor";
        }
        
        [SerializeField]
        protected TapTouchController m_TapInput;

        /// <summary>
        /// Cleared before it is invoked in OnTapped, so one Initialize yields at most one reported
        /// result.
        /// </summary>
        protected Action<bool> m_OnTouchResult;

        protected AssetVisual m_MicroGameVisual;
        /// <summary>
        /// Set only by the first SeedRandom call and not cleared by Release, so later Initialize
        /// calls keep drawing from the same generator.
        /// </summary>
        protected Random m_Random;

        protected bool m_IsHandlingTouches;

        protected Transform m_AimPivot;
        protected Transform m_AimLocation;

        protected Transform m_AimLocationStartAnchor;
        protected Transform m_AimLocationEndAnchor;
        
        protected BoxCollider2D m_Target;

        protected Transform m_TargetStartAnchor;
        protected Transform m_TargetEndAnchor;
        
        protected int m_DifficultyIndex;

        /// <summary>
        /// Drawn from m_Random.value and multiplied by 2π in GetTrigTime to give the aimer's
        /// starting phase.
        /// </summary>
        protected float m_AimerStartOffset;
        protected float m_AimingSpeed = 1f;
        /// <summary>
        /// Always +1 or -1, because Mathf.Sign returns 1 for zero, so a draw in [-1,1] never yields
        /// 0.
        /// </summary>
        protected float m_AimerDirection = 1f;

        /// <summary>
        /// Lerp fraction between the target anchors, used by SetTargetPosition.
        /// </summary>
        protected float m_TargetStartOffset;
        protected float m_TargetDirection = 1f;

        /// <summary>
        /// Sine phases, in radians, at which the aim point reaches a target edge. The positive one
        /// applies while the sine rises toward the end anchor, the negative one while it falls
        /// toward the start anchor. Both are set by InitializeTarget.
        /// </summary>
        protected float m_TargetTimePositiveDirection;
        protected float m_TargetTimeNegativeDirection;

        /// <summary>
        /// Time until the aim point reaches the target edge it is heading for, in the units of
        /// elapsedTime; it turns negative once that edge is passed.
        /// </summary>
        protected float m_CurrentTimeToTarget;

        /// <summary>
        /// Passed by IsInZone to EvaluateTouch instead of a real tap event.
        /// </summary>
        protected TouchEvent m_DummyTouchEvent;

        public bool IsHandlingTouches
        {
            get => m_IsHandlingTouches;
            set => m_IsHandlingTouches = value;
        }
        
        public float CurrentTimeToTarget => m_CurrentTimeToTarget;

        public abstract string ConfigName { get; }

        protected abstract void AnimateTarget(float timeRatio, float elapsedTime);
        
        /// <summary>
        /// Subscribes once per component; OnTapped itself filters taps through m_IsHandlingTouches.
        /// </summary>
        protected virtual void Awake()
        {
            m_TapInput.OnTapped += OnTapped;
        }

        /// <summary>
        /// Order matters: the random source and difficulty must be set before InitializeAimer and
        /// InitializeTarget read them. GetVisuals must run before both because they dereference the
        /// anchor transforms. Touch handling starts disabled until the play state turns it on.
        /// </summary>
        public virtual void Initialize(Action<bool> onTouchResult, AssetVisual microGameVisual, Random random, int difficultyIndex)
        {
            m_OnTouchResult = onTouchResult;
            m_MicroGameVisual = microGameVisual;
            
            SeedRandom(random);

            m_DifficultyIndex = difficultyIndex;
            
            IsHandlingTouches = false;
            
            GetVisuals();
            InitializeAimer();
            InitializeTarget();
        }

        public virtual void Release()
        {
            m_OnTouchResult = null;
            m_MicroGameVisual = null;

            m_AimPivot = null;
            m_AimLocation = null;

            m_AimLocationStartAnchor = null;
            m_AimLocationEndAnchor = null;

            m_Target = null;
            m_TargetStartAnchor = null;
            m_TargetEndAnchor = null;
        }
        
        /// <summary>
        /// Only the first call stores an instance; later calls, including the one in each
        /// Initialize, leave m_Random unchanged.
        /// </summary>
        public void SeedRandom(Random random)
        {
            if (m_Random == null)
            {
                m_Random = random.GetRandomInstance(this);
            }
        }

        public int GetSeedOffset() => 0;
        
        /// <summary>
        /// elapsedTime drives the aimer's phase; the base aimer ignores timeRatio and only passes
        /// it on.
        /// </summary>
        public virtual void UpdateProgress(float timeRatio, float elapsedTime)
        {
            AnimateAimer(timeRatio, elapsedTime);
            AnimateTarget(timeRatio, elapsedTime);
        }

        /// <summary>
        /// With the base EvaluateTouch both arguments are ignored, so this asks whether the target
        /// collider contains the aim point right now.
        /// </summary>
        public bool IsInZone()
        {
            return EvaluateTouch(m_DummyTouchEvent, Vector3.zero);
        }

        protected virtual void GetVisuals()
        {
            // Type key for the hashed lookup: the hash of the full type name string, paired with
            // each asset name's hash.
            int hash = typeof(Transform).ToString().GetHashCode();

            m_AimPivot = m_MicroGameVisual.GetAsset(VisualNames.AIM_PIVOT_NAME.GetHashCode(), hash) as Transform;
            
            m_AimLocation = m_MicroGameVisual.GetAsset(VisualNames.AIM_LOCATION_NAME.GetHashCode(), hash) as Transform;
            m_AimLocationStartAnchor =
                m_MicroGameVisual.GetAsset(VisualNames.AIM_LOCATION_START_ANCHOR_NAME.GetHashCode(), hash) as
                    Transform;
            m_AimLocationEndAnchor =
                m_MicroGameVisual.GetAsset(VisualNames.AIM_LOCATION_END_ANCHOR_NAME.GetHashCode(), hash) as Transform;
            
            // Fetched as a BoxCollider2D because OverlapPoint and the linecasts need the collider.
            m_Target = m_MicroGameVisual.GetAsset<BoxCollider2D>(VisualNames.TARGET_NAME);
            m_TargetStartAnchor =
                m_MicroGameVisual.GetAsset(VisualNames.TARGET_START_ANCHOR_NAME.GetHashCode(), hash) as
                    Transform;
            m_TargetEndAnchor =
                m_MicroGameVisual.GetAsset(VisualNames.TARGET_END_ANCHOR_NAME.GetHashCode(), hash) as Transform;
        }

        protected virtual void AnimateAimer(float timeRatio, float elapsedTime)
        {
            // Maps the phase to a lerp fraction in [0,1]: phase 0 gives 0.5 (midpoint), π/2 gives
            // 1 (end anchor) and 3π/2 gives 0 (start anchor).
            float cAlpha = Mathf.Sin(GetTrigTime(elapsedTime)) * 0.5f + 0.5f;

            m_AimLocation.position =
                Vector3.Lerp(m_AimLocationStartAnchor.position, m_AimLocationEndAnchor.position, cAlpha);
            Vector3 toLocation = m_AimLocation.position - m_AimPivot.position;
            // Zeroing z keeps the pivot's rotation in the 2D plane.
            toLocation.z = 0f;
            m_AimPivot.up = toLocation;

            GetTimeToTarget(elapsedTime);
        }

        protected virtual bool EvaluateTouch(TouchEvent evt, Vector2 worldPosition)
        {
            // The tap position is ignored: success depends only on where the aim point is when the
            // tap arrives.
            return m_Target.OverlapPoint(m_AimLocation.position);
        }
        
        protected virtual void InitializeAimer()
        {
            // Draws the sweep direction and the starting phase; the config speed then scales
            // elapsed time into radians in GetTrigTime.
            m_AimerDirection = Mathf.Sign(m_Random.Range(-1f, 1f));
            m_AimerStartOffset = m_Random.value;
            
            m_AimingSpeed = ConfigLoader.Instance.AimAndShootConfig.GetAimingSpeed(m_DifficultyIndex, ConfigName);
            
            // Places the aimer at its start pose before the first UpdateProgress.
            AnimateAimer(0f, 0f);
        }

        protected virtual void InitializeTarget()
        {
            m_TargetDirection = Mathf.Sign(m_Random.Range(-1f, 1f));
            m_TargetStartOffset = m_Random.value;

            // The target is moved before the linecasts below, which look for it along the aim
            // line.
            SetTargetPosition();

            float totalLineDistance = Vector2.Distance(m_AimLocationStartAnchor.position, m_AimLocationEndAnchor.position);
            
            // Compute target hitting time in a positive direction (clock-wise)
            RaycastHit2D[] hits = Physics2D.LinecastAll(m_AimLocationStartAnchor.position, m_AimLocationEndAnchor.position);
            foreach (var t in hits)
            {
                if (t.collider == m_Target)
                {
                    // Fraction of the aim line at which the target's start-side edge lies. For
                    // example, a hit at 0.75 remaps to 2*0.75-1 = 0.5, and Asin gives π/6 ≈ 0.524.
                    // That is the rising-sine phase at which AnimateAimer's lerp fraction reaches
                    // 0.75.
                    float distanceRatio = t.distance / totalLineDistance;

                    distanceRatio = 2f * distanceRatio - 1f; // remap in [-1, 1]
                    
                    m_TargetTimePositiveDirection = Mathf.Asin(distanceRatio);
                    break;
                }
            }

            // Compute target hitting time in a negative direction (anti-clock-wise)
            int hitCount = Physics2D.LinecastNonAlloc(m_AimLocationEndAnchor.position, m_AimLocationStartAnchor.position, hits);
            for(int i = 0; i < hitCount; i++)
            {
                if(hits[i].collider == m_Target)
                {
                    // Converts the end-side distance back to a fraction from the start. For
                    // example, a hit 0.1 of the line from the end gives a ratio of 0.9, which
                    // remaps to 0.8. Asin of that is ≈ 0.927, and π minus it is ≈ 2.214, the
                    // falling-sine phase with the same lerp fraction.
                    float distanceRatio = 1f - hits[i].distance / totalLineDistance;

                    distanceRatio = 2f * distanceRatio - 1f; // remap in [-1, 1]
                    
                    m_TargetTimeNegativeDirection = Mathf.PI - Mathf.Asin(distanceRatio);
                    break;
                }
            }
        }

        protected virtual void SetTargetPosition()
        {
            m_Target.transform.position =
                Vector3.Lerp(m_TargetStartAnchor.position, m_TargetEndAnchor.position, m_TargetStartOffset);
        }

        protected float GetTrigTime(float elapsedTime)
        {
            // Phase = speed * elapsed * direction + offset * 2π. For example, speed 2, elapsed 1,
            // direction -1 and offset 0.25 give -2 + π/2 ≈ -0.429.
            float offsetElapsed = m_AimingSpeed * elapsedTime;

            return offsetElapsed * m_AimerDirection + m_AimerStartOffset * 2f * Mathf.PI;
        }
        
        protected void GetTimeToTarget(float elapsedTime)
        {
            float trigTime = GetTrigTime(elapsedTime);
            // For a reversed sweep, π minus the phase has the same sine but grows with time, so
            // the rising and falling tests below still apply. For example, -0.429 becomes ≈ 3.571.
            if (m_AimerDirection < 0f)
            {
                trigTime *= -1f;
                trigTime += Mathf.PI;
            }

            // The C# float remainder keeps the dividend's sign, so a non-negative phase lands in
            // [0, 2π). The next step moves the top quarter down, so the phase ends in (-π/2,
            // 1.5π].
            trigTime %= 2f * Mathf.PI;

            if (trigTime > 1.5f  * Mathf.PI)
            {
                trigTime -= 2f * Mathf.PI;
            }

            // Below π/2 the sine is rising, so the aim point heads for the edge at the
            // positive-direction phase; otherwise the negative-direction phase applies. For
            // example, 3.571 is not below π/2, so the result is (2.214 - 3.571) / 2 ≈ -0.68: that
            // edge is already passed.
            if (trigTime < Mathf.PI / 2f)
            {
                m_CurrentTimeToTarget = (m_TargetTimePositiveDirection - trigTime) / m_AimingSpeed;
            }
            else
            {
                m_CurrentTimeToTarget = (m_TargetTimeNegativeDirection - trigTime) / m_AimingSpeed;
            }
        }

        private void OnTapped(TouchEvent evt, Vector2 worldPosition)
        {
            // Taps outside the play window are dropped without touching the callback.
            if (!m_IsHandlingTouches)
            {
                return;
            }

            bool success = EvaluateTouch(evt, worldPosition);

            // Clearing the field before invoking means a tap arriving during or after the callback
            // cannot report a second result.
            Action<bool> onTouchResult = m_OnTouchResult;
            m_OnTouchResult = null;

            onTouchResult?.Invoke(success);

            IsHandlingTouches = false;
        }
    }
}
