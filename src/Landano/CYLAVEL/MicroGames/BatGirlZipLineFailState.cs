/*
 * Plays the zip-line miss. If the play state's timer ran out with no shot, Bat Girl switches to a
 * failure sprite with a short punch, and her hook and arm are hidden. If a shot was fired, the
 * hook trail keeps extending each frame from a timeline-driven ratio over the cached hook-to-aim
 * distance. In both cases the looping start sound from the intro state is stopped.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using DG.Tweening;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class BatGirlZipLineFailState : MicroGameFailState
    {
        private const string BAT_GIRL_FAIL_SPRITE_ID = "BatgirlFailure";

        private static readonly Vector3 PUNCH_SCALE = new Vector3(0.2f, 0.2f, 0);
        private const float PUNCH_DURATION = 0.2f;

        // Set in timeline
        [Header("Timeline Driven")]
        [SerializeField] private float m_ZipLineRatio;

        /// <summary>
        /// Cached in ResetState from the aiming sprite asset; SwapBatGirlSprite uses it, so
        /// ResetState must run before OnBegin.
        /// </summary>
        private LandanoSprite m_BatGirlSprite;
        private bool m_HasFiredShot;
        private float m_TargetDistance;

        public override void ResetState()
        {
            base.ResetState();

            m_BatGirlSprite = m_MicroGameContext.MicroGameVisual.GetAsset<LandanoSprite>("BatGirlAiming");
            // Rewinds the timeline-driven ratio so that a replay does not start with a leftover
            // trail length.
            m_ZipLineRatio = 0;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            // Check if a shot was already fired
            m_HasFiredShot = !(m_MicroGameContext.GetState(eMicroGameStateId.PLAY_STATE) as MicroGamePlayState).HasTimerExpired;
            if (!m_HasFiredShot)
            {
                SwapBatGirlSprite();

                m_MicroGameContext.MicroGameVisual.GetAsset<Transform>("BatGirlHook").gameObject.SetActive(false);
            }
            else
            {
                var assetVisual = m_MicroGameContext.MicroGameVisual;

                Vector2 startPoint = assetVisual.GetAsset<Transform>("BatGirlHook").position;
                Vector2 endPoint = assetVisual.GetAsset<Transform>("AimLocation").position;

                // The 2D distance from the hook to the aim location, passed to UpdateHookTrail
                // every frame together with m_ZipLineRatio.
                m_TargetDistance = (Vector2.Distance(startPoint, endPoint));
            }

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
        }

        public override void ReleaseState()
        {
            base.ReleaseState();

            m_BatGirlSprite = null;
        }

        private void UpdateZipLine()
        {
            // With no shot the trail is never drawn; otherwise the cast needs the context to be a
            // BatGirlZipLineContext.
            if (!m_HasFiredShot) { return; }

            (m_MicroGameContext as BatGirlZipLineContext).UpdateHookTrail(m_TargetDistance, m_ZipLineRatio);
        }

        public void SwapBatGirlSprite()
        {
            m_BatGirlSprite.CurrentSprite = BAT_GIRL_FAIL_SPRITE_ID;
            
            // Punches the scale by 0.2 on X and Y for 0.2 seconds, after which DOTween returns it
            // to its starting scale.
            m_BatGirlSprite.transform.DOPunchScale(PUNCH_SCALE, PUNCH_DURATION); 

            m_MicroGameContext.MicroGameVisual.GetAsset<LandanoSprite>(
                "BatGirlArm").MeshRenderer.enabled = false;
        }
    }
}
