/*
 * Runs the lasso-swing intro. Its length comes from the controller, and each update passes the
 * elapsed time to the controller's intro. It fires the ambience and bad-guy intro sounds on begin
 * and the bad guys' run sound on end.
 */
using TelraTia;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class LassoSwingIntroState : MicroGameIntroState
    {
        private const string AMBIENCE_AUDIO_EVENT = "CYLAVEL_IG_Amb_CityExt";
        private const string BAD_GUYS_INTRO_SFX = "CYLAVEL_WwRr_BadGuyIntro";

        /// <summary>
        /// This cast throws if the context is not a TapToJumpContext or its controller is not a
        /// LassoSwingController.
        /// </summary>
        protected LassoSwingController Controller { get { return (LassoSwingController)((TapToJumpContext)m_MicroGameContext).Controller; } }
        protected override float StateDuration { get { return Controller.IntroDuration; } }

        public override void UpdateState()
        {
            base.UpdateState();
            Controller.UpdateIntro(m_StateTimer.TimeSpent);
        }

        public override void OnBegin()
        {
            base.OnBegin();

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = AMBIENCE_AUDIO_EVENT });
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = BAD_GUYS_INTRO_SFX });
        }

        public override void OnEnd()
        {
            base.OnEnd();

            //Start the bad guys!
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = "CYLAVEL_BgRR_Run" });
        }
    }
}
