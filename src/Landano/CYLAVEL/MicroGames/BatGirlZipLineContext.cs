/*
 * Context for the zip line game that holds the names of its visual assets. On reset it mirrors the
 * left and right anchors and stretches the background and aiming line parent from a scaling
 * anchor. It also moves the hook along an arc while callers switch its trail renderer on and off.
 * The hook and trail renderer are fetched in ResetMicroGame and nulled in ReleaseMicroGame, so
 * SetHookTrailEnabled and UpdateHookTrail only work between the two. The hand hint start comes
 * from a serialized transform and is set before the base hint set-up runs.
 */
using UnityEngine;
using TelraTia.DataStructures;
using TelraTia.Extensions;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Scoring;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.GameFX;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Contains config values and visual asset names for BatGirlZipLine
    /// </summary>
    public class BatGirlZipLineContext : MicroGameContext
    {
        /// <summary>
        /// Each constant must match an asset name in the micro game visual exactly, since lookups
        /// are made by these strings.
        /// </summary>
        public static class VisualNames
        {
            public const string BAT_GIRL_ARM_AIMING_LINE_NAME = "BatGirlArmAimingLine";
            public const string BAT_GIRL_AIMING_SPRITE_NAME = "BatGirlAiming";
            public const string BAT_GIRL_ARM_SPRITE_NAME = "BatGirlArm";
            public const string BAT_GIRL_LANDING_ANCHOR_NAME = "LandingAnchor";
            public const string BAT_GIRL_HOOK_NAME = "BatGirlHook";
            public const string BAT_GIRL_LINE_END_NAME = "BatGirlLineEnd";
            public const string BAT_GIRL_HOOK_TRAIL_RENDERER_NAME = "BatGirlHookTrailRenderer";
            public const string BAT_GIRL_ZIP_LINE_RENDERER_NAME = "BatGirlZipLineRenderer";
            public const string ZIP_LINE_HANDLE_NAME = "ZipLineHandle";
            public const string LEFT_ANCHOR_NAME = "LeftAnchor";
            public const string RIGHT_ANCHOR_NAME = "RightAnchor";
            public const string AIMING_LINE_PARENT_NAME = "AimingLineParent";
            public const string BACKGROUND_NAME = "Background";
        }
        const float HOOK_TRAIL_ARC_HEIGHT = 30f;
        const float HOOK_TRAIL_ARC_PERIOD_OFFSET = 0.25f;
        const float HOOK_TRAIL_PERIOD = 0.5f;
        /// <summary>
        /// sin(0.5 × π × 0.5) = sin(π/4) ≈ 0.707. This equals the arc's sine at lerp 0, sin(π/4),
        /// and at lerp 1, sin(3π/4), so subtracting it keeps the hook's y at 0 at both ends.
        /// </summary>
        static float HOOK_TRAIL_ARC_OFFSET = Mathf.Sin(HOOK_TRAIL_PERIOD * Mathf.PI * 0.5f);

        /// <summary>
        /// Its local x positions the two anchors, and its local x scale stretches the background
        /// and aiming line parent.
        /// </summary>
        [SerializeField]
        Transform m_ScalingAnchor = null;

        [SerializeField]
        Transform m_HandHintLocation = null;

        TrailRenderer m_BatGirlHookTrailRenderer = null;
        Transform m_BatGirlHook = null;

        // Overriden Methods //

        public override void ResetMicroGame()
        {
            // The left anchor takes the scaling anchor's x and the right anchor its negation,
            // mirroring them about the origin. An x of −400 puts them at −400 and 400.
            m_MicroGameVisual.GetAsset<Transform>(VisualNames.LEFT_ANCHOR_NAME).localPosition = new Vector3(m_ScalingAnchor.localPosition.x, 0f, 0f);
            m_MicroGameVisual.GetAsset<Transform>(VisualNames.RIGHT_ANCHOR_NAME).localPosition = new Vector3(-m_ScalingAnchor.localPosition.x, 0f, 0f);

            // Only the x scale is copied; y and z scale are fixed at 1.
            m_MicroGameVisual.GetAsset<Transform>(VisualNames.BACKGROUND_NAME).localScale = new Vector3(m_ScalingAnchor.localScale.x, 1f, 1f);
            m_MicroGameVisual.GetAsset<Transform>(VisualNames.AIMING_LINE_PARENT_NAME).localScale = new Vector3(m_ScalingAnchor.localScale.x, 1f, 1f);

            // The layout above is applied before the base reset; the hook and trail lookups come
            // after it.
            base.ResetMicroGame();

            m_BatGirlHookTrailRenderer = m_MicroGameVisual.GetAsset<TrailRenderer>(VisualNames.BAT_GIRL_HOOK_TRAIL_RENDERER_NAME);
            // The trail is switched off before the hook is moved back, so the reset below leaves
            // no trail line.
            SetHookTrailEnabled(false);

            m_BatGirlHook = m_MicroGameVisual.GetAsset<Transform>(VisualNames.BAT_GIRL_HOOK_NAME);
            m_BatGirlHook.transform.localPosition = Vector3.zero;
            m_BatGirlHook.gameObject.SetActive(true);
        }

        // Public Methods //

        public void SetHookTrailEnabled(bool isEnabled)
        {
            m_BatGirlHookTrailRenderer.enabled = isEnabled;
        }

        public void UpdateHookTrail(float targetDistance, float lerp)
        {
            var position = m_BatGirlHook.transform.localPosition;
            // x grows linearly from 0 at lerp 0 to targetDistance at lerp 1. Both offsets are
            // divided by the hook's lossy scale.
            position.x = (lerp * targetDistance) / m_BatGirlHook.lossyScale.x;
            // Worked example: at lerp 0.5 the sine is sin(0.5π) = 1, so the arc peaks at (1 −
            // 0.707) × 30 ≈ 8.8 units before the scale division.
            position.y = (Mathf.Sin((HOOK_TRAIL_PERIOD * lerp + HOOK_TRAIL_ARC_PERIOD_OFFSET) * Mathf.PI) - HOOK_TRAIL_ARC_OFFSET) * HOOK_TRAIL_ARC_HEIGHT / m_BatGirlHook.lossyScale.y;
            m_BatGirlHook.transform.localPosition = position;
        }

        public override void ReleaseMicroGame()
        {
            base.ReleaseMicroGame();
            // Cleared after the base release; ResetMicroGame fetches both again.
            m_BatGirlHookTrailRenderer = null;
            m_BatGirlHook = null;
        }

        // Protected Methods //

        protected override void SetUpHandHint()
        {
            // Written before base.SetUpHandHint runs, so the base set-up sees this location.
            m_HintStartLocation = m_HandHintLocation.position;

            base.SetUpHandHint();
        }
    }
}
