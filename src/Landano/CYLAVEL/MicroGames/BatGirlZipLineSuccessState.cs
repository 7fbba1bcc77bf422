/*
 * Plays the zip-line success in phases gated by two flags. First the hook trail extends from the
 * timeline-driven m_ZipLineRatio; when that ratio reaches 1, OnHookReachedTarget swaps the trail
 * for a 17-point LineRenderer and shows the handle carrying Bat Girl. Then, every frame, the
 * handle is placed along the line by m_ZipHandleRatio while the line sags under it.
 * OnBatGirlReachedTarget is public and not called in this file; it ends zipping, drops Bat Girl
 * onto the landing anchor, shakes her, shows the victory sprite and starts the generic success
 * animation. ResetState must run before OnBegin because both use the assets it caches.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using DG.Tweening;
using System;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class BatGirlZipLineSuccessState : MicroGameSuccessState
    {
        // The duration Bat Girl will take falling from the hook to the ground
        private const float FALL_DURATION = 0.2f;
        /// <summary>
        /// Length in seconds of the horizontal shake played on landing.
        /// </summary>
        private const float LANDED_DURATION = 0.2f;

        // How much the rope sags when the player did not quite reach the target
        private const float LINE_SAG_LENGTH = 500.0f;
        /// <summary>
        /// Largest downward sag, reached only when the sagging span is the full LINE_SAG_LENGTH;
        /// shorter spans sag in proportion.
        /// </summary>
        private const float LINE_SAG_HEIGHT = 20.0f;
        /// <summary>
        /// A quarter-period phase, so the sine curve gives zero offset at both ends of the span and
        /// peaks in the middle.
        /// </summary>
        private const float LINE_SAG_SIN_OFFSET = 0.25f;
        /// <summary>
        /// Interior points of the zip line. Together with the fixed start point and the hook point,
        /// they make the 17 positions set in OnHookReachedTarget.
        /// </summary>
        private const int LINE_SAG_NUM_SEGMENTS = 15;

        // Audio Events
        private const string HOOKED_IN_AUDIO_EVENT = "ON_ZIP";
        private const string ON_FALL = "ON_FALL";

        private const string BAT_GIRL_ZIPLINE_SPRITE_KEY = "BatgirlZipline";
        private const string BAT_GIRL_FALLING_SPRITE_KEY = "BatgirlFall";
        private const string BAT_GIRL_VICTORY_SPRITE_KEY = "BatgirlVictory";
        private const string BAT_GIRL_LANDING_SPRITE_KEY = "BatgirlLanding";
       
        private const string ZIPLINE_BAT_GIRL_NAME = "BatGirl";
        private const string ZIPLINE_HANDLE_VISUAL_NAME = "Handle";

        // Set in timeline
        [Header("Timeline Driven")]
        [SerializeField] private float m_ZipLineRatio;
        /// <summary>
        /// Timeline-driven position of the handle along the line: 0 at the zip-line start and 1 at
        /// the hook.
        /// </summary>
        [SerializeField] private float m_ZipHandleRatio;

        private LineRenderer m_BatGirlZipLineRenderer;
        private Transform m_ZipLineHandle;
        private LandanoSprite m_ZiplineBatGirl;
        private MeshRenderer m_ZiplineHandleVisuals;
        private Transform m_LandingAnchor;

        /// <summary>
        /// Local position of the zip-line Bat Girl, captured on the first ResetState. Later resets
        /// restore it because the fall and landing tweens move her.
        /// </summary>
        private Vector3? m_ZiplineBatgirlOriginalPosition;

        /// <summary>
        /// Set once the hook trail reaches the target; it stops trail updates and enables zipping.
        /// </summary>
        private bool m_HookHasReachedTarget;
        /// <summary>
        /// Set when Bat Girl leaves the line; it stops any further zipping updates.
        /// </summary>
        private bool m_HasBatGirlReachedTarget = false;

        // Cached values for optimization purposes
        private float m_TargetDistance;
        private Vector3 m_ZipLineStartPosition;
        private Vector3 m_HookEndPosition;
        private Vector3 m_LineDirection;

        public override void ResetState()
        {
            base.ResetState();
            m_HookHasReachedTarget = false;
            m_HasBatGirlReachedTarget = false;

            m_BatGirlZipLineRenderer = m_MicroGameContext.MicroGameVisual.GetAsset<LineRenderer>("BatGirlZipLineRenderer");
            m_BatGirlZipLineRenderer.gameObject.SetActive(false);

            m_ZipLineHandle = m_MicroGameContext.MicroGameVisual.GetAsset<Transform>("ZipLineHandle");
            // Zeroed so the handle starts at its parent's origin, the point OnHookReachedTarget
            // projects onto the line to find where zipping starts.
            m_ZipLineHandle.localPosition = Vector3.zero;
            m_ZipLineHandle.gameObject.SetActive(false);

            Transform handleBatGirlTransform = m_ZipLineHandle.Find(ZIPLINE_BAT_GIRL_NAME);
            m_ZiplineBatGirl = handleBatGirlTransform.GetComponent<LandanoSprite>();
            m_ZiplineBatGirl.SwitchSprite(BAT_GIRL_ZIPLINE_SPRITE_KEY);

            Transform handleHandleVisualsTransform = m_ZipLineHandle.Find(ZIPLINE_HANDLE_VISUAL_NAME);
            m_ZiplineHandleVisuals = handleHandleVisualsTransform.GetComponent<MeshRenderer>();
            m_ZiplineHandleVisuals.enabled = true;

            if (m_ZiplineBatgirlOriginalPosition != null)
            {
                m_ZiplineBatGirl.transform.localPosition = m_ZiplineBatgirlOriginalPosition.Value;
            }
            else
            {
                m_ZiplineBatgirlOriginalPosition = m_ZiplineBatGirl.transform.localPosition;
            }

            m_ZipLineRatio = 0.0f;
            m_ZipHandleRatio = 0.0f;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            // Cache frequently used variables to avoid re-calculating every frame
            Vector2 startPoint = m_MicroGameContext.MicroGameVisual.GetAsset<Transform>("BatGirlHook").position;
            Vector2 endPoint = m_MicroGameContext.MicroGameVisual.GetAsset<Transform>("AimLocation").position;
            // The same 2D hook-to-aim distance the fail state uses, passed to UpdateHookTrail
            // every frame.
            m_TargetDistance = (Vector2.Distance(startPoint, endPoint));

            // Set the zipline renderer point to start at a hardcoded position rather than the arm for aesthetic purposes.
            Vector3 zipLineStart = DCUtilities.Intersection(m_BatGirlZipLineRenderer.transform.position, m_BatGirlZipLineRenderer.transform.position + Vector3.up, endPoint, startPoint);

            // The vertical line through the renderer (its position and one unit above it) and the
            // line from the aim location back to the hook are passed to DCUtilities.Intersection.
            // Only the result's x and y are used; the renderer keeps its own z.
            zipLineStart.z = m_BatGirlZipLineRenderer.transform.position.z;

            m_BatGirlZipLineRenderer.transform.position = zipLineStart;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = BatGirlZipLineIntroState.ON_GAME_START_AUDIO_EVENT
            });
        }

        public override void UpdateState()
        {
            base.UpdateState();

            UpdateZipLine();
            // Both calls are gated by the flags, so only one phase does work per frame. The
            // exception is the frame the hook arrives, when OnHookReachedTarget also draws the
            // first sag.
            UpdateBatGirlZipping();
        }

        public override void ReleaseState()
        {
            base.ReleaseState();
            m_BatGirlZipLineRenderer = null;
            m_ZipLineHandle = null;
        }

        public void OnBatGirlReachedTarget()
        {
            // Set first so UpdateBatGirlZipping stops moving the handle, which carries Bat Girl as
            // a child, while she falls.
            m_HasBatGirlReachedTarget = true;

            m_ZiplineHandleVisuals.enabled = false;

            m_LandingAnchor = m_MicroGameContext.MicroGameVisual.GetAsset<Transform>("LandingAnchor");

            Vector3 landingTargetBatGirlPosition = m_ZiplineBatGirl.transform.position;
            // Only x snaps to the landing anchor; her height is kept so the fall starts from where
            // she let go.
            landingTargetBatGirlPosition.x = m_LandingAnchor.position.x;

            m_ZiplineBatGirl.transform.position = landingTargetBatGirlPosition;

            // Above the anchor she falls with an InBack ease over FALL_DURATION. At or below it
            // she lands at once, and in both cases OnReachedGround snaps her to the anchor.
            if (m_ZiplineBatGirl.transform.position.y > m_LandingAnchor.position.y)
            {
                m_ZiplineBatGirl.SwitchSprite(BAT_GIRL_FALLING_SPRITE_KEY);
                m_ZiplineBatGirl.transform.DOMove(m_LandingAnchor.position, FALL_DURATION).SetEase(Ease.InBack).OnComplete(OnReachedGround);
            } else
            {
                OnReachedGround();
            }

            // The fall sound plays in both branches, including when no fall tween runs.
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = ON_FALL });
        }

        private void UpdateZipLine()
        {
            if (m_HookHasReachedTarget)
            {
                // Already reached the target so there's no need to continue updating the effect
                return;
            }

            // Below 1 the trail keeps growing. At 1 or above, the switch happens only once,
            // because OnHookReachedTarget sets the flag checked above.
            if (m_ZipLineRatio < 1.0f)
            {
                (m_MicroGameContext as BatGirlZipLineContext).UpdateHookTrail(m_TargetDistance, m_ZipLineRatio);
            }
            else
            {
                OnHookReachedTarget();
            }
        }

        private void UpdateBatGirlZipping()
        {
            // Only do this if Bat Girl is stuck onto the zipline
            if (!m_HookHasReachedTarget || m_HasBatGirlReachedTarget)
            {
                return;
            }

            // The handle's unsagged point on the straight line; 0.5 puts it halfway between the
            // start and the hook.
            Vector3 zipHandlePosition = Vector3.Lerp(m_ZipLineStartPosition, m_HookEndPosition, m_ZipHandleRatio);

            // Ratio of half of the total distance to the edge to the actual line length
            float effectiveLineLength = Mathf.Min(LINE_SAG_LENGTH, 2 * Mathf.Min(Vector2.Distance(zipHandlePosition, m_ZipLineStartPosition), Vector2.Distance(m_HookEndPosition, zipHandlePosition)));
            // The sag scales with the span. Example: a handle 100 units from the start and 400
            // from the hook gives a span of min(500, 2*100) = 200 and a height of 20 * 200/500 =
            // 8. At either end of the line, the span and the sag fall to 0.
            float lineSagHeight = LINE_SAG_HEIGHT * (effectiveLineLength / LINE_SAG_LENGTH);
            // Point half a span back along the line from the handle, where the sag curve begins,
            // so the curve is centred on the handle.
            Vector3 lineSagCenter = zipHandlePosition - m_LineDirection * (effectiveLineLength / 2);

            // Draw a sine which lowers the LineRenderer, simulating bat girl's weight pulling it downwards.
            // For more info: https://www.wikiwand.com/en/Sine
            for (int segment = 0; segment < LINE_SAG_NUM_SEGMENTS; segment++)
            {
                // Runs from 0 to 1 across the 15 points; point 7 gets exactly 0.5.
                float ratio = segment / (float)(LINE_SAG_NUM_SEGMENTS - 1);

                // Gives 0 at ratios 0 and 1 and rises to 1 at ratio 0.5, where sin(2π·0.75) = -1.
                // The sag is therefore zero at the span ends and deepest under the handle.
                float sin = -((Mathf.Sin(2f * Mathf.PI * (LINE_SAG_SIN_OFFSET + ratio)) + 1) / 2f) + 1;

                Vector3 segmentPosition = lineSagCenter + ratio * m_LineDirection * effectiveLineLength;
                segmentPosition += Vector3.down * sin * lineSagHeight;

                // Offset by one because index 0 is the fixed start and the last index is the hook
                // end.
                m_BatGirlZipLineRenderer.SetPosition(segment + 1, segmentPosition);
            }

            // Lower the handle along with the sagging line
            zipHandlePosition += Vector3.down * lineSagHeight;

            // The handle keeps its own depth.
            zipHandlePosition.z = m_ZipLineHandle.position.z;

            m_ZipLineHandle.position = zipHandlePosition;
        }

        private void OnHookReachedTarget()
        {
            m_HookHasReachedTarget = true;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = HOOKED_IN_AUDIO_EVENT});

            (m_MicroGameContext as BatGirlZipLineContext).UpdateHookTrail(m_TargetDistance, 1.0f);
            (m_MicroGameContext as BatGirlZipLineContext).SetHookTrailEnabled(false);

            // Get components we'll need for zipping
            m_HookEndPosition = m_MicroGameContext.MicroGameVisual.GetAsset<Transform>("BatGirlHook").position;
            // 17 is the start point, plus LINE_SAG_NUM_SEGMENTS interior points, plus the hook
            // end; this count must change if the segment count does.
            m_BatGirlZipLineRenderer.positionCount = 17;
            m_BatGirlZipLineRenderer.SetPosition(0, m_BatGirlZipLineRenderer.transform.position);
            m_BatGirlZipLineRenderer.SetPosition(m_BatGirlZipLineRenderer.positionCount - 1, m_HookEndPosition);
            m_BatGirlZipLineRenderer.gameObject.SetActive(true);

            // Hide aiming sprites
            m_MicroGameContext.MicroGameVisual.GetAsset<LandanoSprite>("BatGirlAiming").MeshRenderer.enabled = false;
            m_MicroGameContext.MicroGameVisual.GetAsset<LandanoSprite>("BatGirlArm").MeshRenderer.enabled = false;
            
            // Show the zipline portions
            m_ZipLineHandle.gameObject.SetActive(true);

            // Setup the zipline handle trigger
            m_ZipLineStartPosition = DCUtilities.Intersection(m_BatGirlZipLineRenderer.GetPosition(0), m_HookEndPosition, m_ZipLineHandle.position, m_ZipLineHandle.position + new Vector3(0, 1, 0));

            // Cache direction bewteen zipline handle and target
            m_LineDirection = (Vector2)(m_HookEndPosition - m_ZipLineStartPosition);
            // The Vector2 cast drops z before normalising, so stepping along this direction never
            // changes depth.
            m_LineDirection.Normalize();

            // Draws the first sag straight away, so the line's interior points are set on the
            // frame the line becomes visible.
            UpdateBatGirlZipping();
        }

        private void OnReachedGround()
        {
            // The snap covers both a finished fall tween and the case where no tween ran.
            m_ZiplineBatGirl.transform.position = m_LandingAnchor.position;
            m_ZiplineBatGirl.SwitchSprite(BAT_GIRL_LANDING_SPRITE_KEY);

            // Shakes only along x, by 0.1, for LANDED_DURATION, then switches to the victory pose.
            m_ZiplineBatGirl.transform.DOShakePosition(LANDED_DURATION, new Vector3(0.1f, 0.0f, 0.0f)).OnComplete(OnLandingComplete);
        }

        private void OnLandingComplete()
        {
            m_ZiplineBatGirl.SwitchSprite(BAT_GIRL_VICTORY_SPRITE_KEY);

            // Hands over to the base success animation once the landing has finished.
            TriggerGenericSuccessAnimation();
        }
    }
}
