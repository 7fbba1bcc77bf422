/*
 * Plays one of two fail sequences when the state begins. If the game controller reports a timeout,
 * it plays an explosion; otherwise it plays a falling timeline with a slip sound. ResetState
 * rebinds that timeline to the current visual and rewinds it. The explosion places its anchor at
 * the top of the camera view, capped at the game bounds. It then starts smoke, staggers the
 * explosion sequencers, shakes the camera and triggers the generic fail animation part-way
 * through.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.Common;
using UnityEngine.Playables;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class StepsUpFailState : MicroGameFailState
    {
        private const string EXPLOSION_AUDIO_EVENT = "CYLAVEL_BgSt_Explosion";
        private const string FALL_AUDIO_EVENT = "CYLAVEL_BgSt_Slip";

        private const float EXPLOSION_DELAY = 0.1f;
        private const float GENERIC_TIMING_RATIO = 0.75f;
        private const float CAMERA_SHAKE_INTENSITY = 3.0f;

        private const string EXPLOSION_ASSET_NAME = "Explosions";
        private const string SMOKE_ASSET_NAME = "Boucane";

        [SerializeField]
        private StepsUpGameController m_GameController = null;
        [SerializeField]
        private CameraShakeController m_CameraShake = null;
        [SerializeField]
        private PlayableDirector m_BatgirlFallingTimeline = null;

        public override void ResetState()
        {
            base.ResetState();

            m_MicroGameContext.BindTimelineToVisual(m_BatgirlFallingTimeline);
            // Stop, rewinding to time 0 and Evaluate together pose the bound visual at the
            // timeline's first frame before it plays again.
            m_BatgirlFallingTimeline.Stop();
            m_BatgirlFallingTimeline.time = 0;
            m_BatgirlFallingTimeline.Evaluate();
        }

        public override void OnBegin()
        {
            base.OnBegin();

            if (m_GameController.HasTimedOut)
            {
                PlayExplosion();
            }
            else
            {
                PlayBatgirlFalling();
            }
        }

        private void PlayExplosion()
        {
            var cam = CameraManager.Instance.MainCamera;
            var explosionAssetAnchor = m_MicroGameContext.MicroGameVisual.GetAsset<Transform>(EXPLOSION_ASSET_NAME);

            var newExplosionAssetAnchorPosition = explosionAssetAnchor.position;
            // The top edge of an orthographic view is the camera y plus orthographicSize. A camera
            // at 1000 with size 500 gives 1500, lowered to Bounds.Max when that is smaller.
            newExplosionAssetAnchorPosition.y = Mathf.Min(cam.transform.position.y + cam.orthographicSize, m_GameController.Bounds.Max);
            explosionAssetAnchor.position = newExplosionAssetAnchorPosition;

            var smokeAsset = m_MicroGameContext.MicroGameVisual.GetAsset<ParticleSystem>(SMOKE_ASSET_NAME);
            smokeAsset.Play();

            var currentDelay = 0.0f;
            foreach (var spriteSequencer in m_GameController.ExplosionSequencers)
            {
                spriteSequencer.Sprite.gameObject.SetActive(true);
                // Each sequencer is passed a start value 0.1 times the modifier more negative than
                // the one before it.
                spriteSequencer.Play(-currentDelay, false);
                currentDelay += EXPLOSION_DELAY * m_MicroGameContext.TransitionDurationModifier;
            }

            // With 4 sequencers and a modifier of 1, the wait is 0.1 + 0.4 = 0.5. The shake lasts
            // 0.5, and the generic fail animation fires at 0.75 × 0.5 = 0.375.
            var waitTime = EXPLOSION_DELAY + EXPLOSION_DELAY * m_GameController.ExplosionSequencers.Length;
            waitTime *= m_MicroGameContext.TransitionDurationModifier;

            m_CameraShake.Shake(CAMERA_SHAKE_INTENSITY, waitTime, false, true, RepositionToResizeCam.eAxis.X_AND_Y);

            DelayCall.BySeconds(GENERIC_TIMING_RATIO * waitTime, delegate
            {
                TriggerGenericFailAnimation();
            }, string.Empty);

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = EXPLOSION_AUDIO_EVENT });
        }

        private void PlayBatgirlFalling()
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = FALL_AUDIO_EVENT });
            m_BatgirlFallingTimeline.Play();
        }
    }
}
