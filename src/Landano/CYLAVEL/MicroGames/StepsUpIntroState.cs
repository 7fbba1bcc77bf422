/*
 * Intro state for the steps-up game. It lasts as long as the camera needs to reach its target,
 * then plays the pan-down sound and sets the camera to follow.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class StepsUpIntroState : MicroGameIntroState
    {
        private const string ON_PAN_DOWN = "ON_PAN_DOWN";
        [SerializeField] private StepsUpCameraController m_CameraController = default;

        public StepsUpIntroState() : base()
        {
        }

        protected override float StateDuration { get { return m_CameraController.TimeLeftToReachTarget; } }

        public override void OnBegin()
        {
            // Set before base.OnBegin, so the timer already holds the camera's remaining travel
            // time when the base state begins.
            m_StateTimer.StartTime = StateDuration;
            
            base.OnBegin();
        }

        public override void OnEnd()
        {
            base.OnEnd();
            
            GameEventDispatcher.DispatchEvent<SFXAudioEvent>(new SFXAudioEvent
            {
                Key = ON_PAN_DOWN
            });
            
            m_CameraController.IsFollowing = true;
        }
    }
}
