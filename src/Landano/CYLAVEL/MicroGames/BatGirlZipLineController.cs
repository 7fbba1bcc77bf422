/*
 * Sets up the aim-and-shoot target for the zip-line microgame. GetVisuals caches a scaling anchor
 * after the base visuals are fetched, InitializeTarget scales that anchor from the difficulty
 * config before the base setup runs, and SetTargetPosition places the anchor and lines up the aim
 * anchors with it. AnimateTarget is left empty, so the target holds still once placed.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class BatGirlZipLineController : AimAndShootController
    {
        // Asset keys
        private const string TARGET_SCALING_ANCHOR = "TargetScalingAnchor";

        // Assets
        private Transform m_TargetScalingAnchor = null;

        // Overridables
        public override string ConfigName { get { return "BatGirlZipLine"; } }
        protected override void AnimateTarget(float timeRatio, float elapsedTime)
        {
        }

        // Target controls
        private float m_TargetSize = 1.0f;

        // Overidables
        public override void Release()
        {
            // Scale goes back to one before the reference is dropped, so the next InitializeTarget
            // starts from an unscaled anchor; GetVisuals must have run for the anchor to exist.
            m_TargetScalingAnchor.transform.localScale = Vector3.one;
            m_TargetScalingAnchor = null;
            base.Release();
        }
        protected override void InitializeTarget()
        {
            m_TargetSize = Singleton<ConfigLoader>.Instance.AimAndShootConfig.GetTargetSize(m_DifficultyIndex, ConfigName);
            // Only X and Y take the configured size and Z stays 1, so a size of 0.8 gives a scale
            // of (0.8, 0.8, 1).
            m_TargetScalingAnchor.localScale = new Vector3(m_TargetSize, m_TargetSize, 1.0f);

            base.InitializeTarget();
        }
        protected override void SetTargetPosition()
        {
            // m_TargetStartOffset picks a point between the start and end anchors; 0.25 puts the
            // target a quarter of the way from start to end.
            m_TargetScalingAnchor.position = Vector3.Lerp(m_TargetStartAnchor.position, m_TargetEndAnchor.position, m_TargetStartOffset);
            
            Vector3 newLocationStartAnchor = m_AimLocationStartAnchor.position;
            // Both aim anchors take the x of the target's bounds center and keep their own y and
            // z, so the aim line runs vertically through the target.
            newLocationStartAnchor.x = m_Target.bounds.center.x;
            m_AimLocationStartAnchor.position = newLocationStartAnchor;

            Vector3 newLocationEndAnchor = m_AimLocationEndAnchor.position;
            newLocationEndAnchor.x = m_Target.bounds.center.x;
            m_AimLocationEndAnchor.position = newLocationEndAnchor;
        }
        protected override void GetVisuals()
        {
            base.GetVisuals();
            m_TargetScalingAnchor = m_MicroGameVisual.GetAsset<Transform>(TARGET_SCALING_ANCHOR);
        }
    }
}
