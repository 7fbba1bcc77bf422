/*
 * Starts the zip-line microgame by firing the looping start sound, which the fail and success
 * states later cancel. It also resets the visuals those later states change: the aiming line is
 * hidden, and the aiming sprite and arm are shown again with the aiming sprite restored.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.DCFlow;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL.MicroGames
{
    // The MGState which controls how the microgame begins.
    public class BatGirlZipLineIntroState : MicroGameIntroState
    {
        private const string BAT_GIRL_AIMING_SPRITE_ID = "BatgirlAiming";

        public const string ON_GAME_START_AUDIO_EVENT = "ON_GAME_START";

        public override void OnBegin()
        {
            base.OnBegin();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = ON_GAME_START_AUDIO_EVENT });
        }

        public override void ResetState()
        {
            base.ResetState();

            m_MicroGameContext.MicroGameVisual.GetAsset<UnityEngine.Transform>("BatGirlArmAimingLine").gameObject.SetActive(false);

            LandanoSprite batGirlSprite = m_MicroGameContext.MicroGameVisual.GetAsset<LandanoSprite>("BatGirlAiming");

            batGirlSprite.MeshRenderer.enabled = true;
            // Undoes the failure sprite set by the fail state and turns back on the renderers that
            // the fail and success states hide.
            batGirlSprite.CurrentSprite = BAT_GIRL_AIMING_SPRITE_ID;

            m_MicroGameContext.MicroGameVisual.GetAsset<LandanoSprite>(
                "BatGirlArm").MeshRenderer.enabled = true;
        }
    }
}
