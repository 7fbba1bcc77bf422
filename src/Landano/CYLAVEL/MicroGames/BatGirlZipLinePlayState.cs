/*
 * Adds zip-line behaviour to the aim-and-shoot play state. The arm's aiming line is visible only
 * between OnBegin and OnEnd, and each touch result plays a hit or miss sound and turns on the hook
 * trail that the fail or success state then draws.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class BatGirlZipLinePlayState : AimAndShootPlayState
    {
        private const string SUCCESS_AUDIO_EVENT = "ON_HIT";
        private const string FAIL_AUDIO_EVENT = "ON_MISS";

        // Assets
        private Transform m_AimingLine;

        public override void ResetState()
        {
            base.ResetState();

            // Cached here because OnBegin and OnEnd toggle it; ReleaseState clears it again.
            m_AimingLine = m_MicroGameContext.MicroGameVisual.GetAsset<Transform>("BatGirlArmAimingLine");
        }

        public override void OnBegin()
        {
            base.OnBegin();
            m_AimingLine.gameObject.SetActive(true);
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_AimingLine.gameObject.SetActive(false);
        }

        public override void ReleaseState()
        {
            base.ReleaseState();
            m_AimingLine = null;
        }

        /// <summary>
        /// base.OnTouchResult runs first and a hit then overrides PassRatio. The trail is enabled
        /// on hits and misses alike, so the state that follows decides how far it extends.
        /// </summary>
        protected override void OnTouchResult(bool success)
        {
            base.OnTouchResult(success);
            if (success)
            {
                // Ensure the zipline succeeded whenever hitting the target regardless of percentage of ziplined
                PassRatio = 1.0f;

                // Play a sound indicating success
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = SUCCESS_AUDIO_EVENT });
            }
            else
            {
                // Play a sound indicating failure
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = FAIL_AUDIO_EVENT });
            }

            // Show hook trail only once the gun is released
            (m_MicroGameContext as BatGirlZipLineContext).SetHookTrailEnabled(true);
        }
    }
}
