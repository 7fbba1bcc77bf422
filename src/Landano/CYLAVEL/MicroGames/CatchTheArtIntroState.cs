/*
 * Runs the intro before play starts. The state lasts 1 s. The city ambience loop starts at once,
 * and 0.5 s later a timer makes the game controller switch the thief to her "rip" sprite. On exit
 * it plays the pan-down and net sounds and turns on camera following, which the game controller
 * later stops with its success and fail handlers.
 */
namespace Landano.CYLAVEL.MicroGames
{
    using Landano.CYLAVEL.AudioSystem;
    using Landano.CYLAVEL.GameEvents;
    using UnityEngine;

    public class CatchTheArtIntroState : MicroGameIntroState
    {
        protected override float StateDuration
        {
            get
            {
                return STATE_DURATION;
            }
        }

        private const string ON_PAN_DOWN = "ON_PAN_DOWN";

        private const float STATE_DURATION = 1f;
        private const float ANIMATION_START_DURATION = 0.5f;

        private const string CITY_AMBIANCE_LOOP_SFX = "CYLAVEL_IG_Amb_CityExt";
        private const string NET_ON_SFX = "CYLAVEL_ZtCa_NetOn";

        [SerializeField]
        private CatchTheArtCameraController m_CameraController;
        [SerializeField]
        private CatchTheArtController m_GameController;

        private Timer m_AnimationTimer;

        public override void UpdateState()
        {
            base.UpdateState();

            // The animation timer is created in OnBegin, so it exists only once the state has
            // begun.
            m_AnimationTimer.Update();
        }

        public override void OnBegin()
        {
            // A new timer per begin means a single StartAnimation handler even when the state is
            // re-entered.
            m_AnimationTimer = new Timer(ANIMATION_START_DURATION, false);
            m_AnimationTimer.m_OnDone += StartAnimation;
            m_AnimationTimer.Start();

            // The state timer is set before base.OnBegin runs.
            m_StateTimer.StartTime = StateDuration;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
            {
                Key = CITY_AMBIANCE_LOOP_SFX
            });

            base.OnBegin();
        }

        public override void OnEnd()
        {
            base.OnEnd();

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
            {
                Key = ON_PAN_DOWN
            });
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
            {
                Key = NET_ON_SFX
            });

            // Following starts here, so the camera stays put during the intro and begins easing
            // toward the follow target as play starts.
            m_CameraController.IsFollowing = true;
        }

        private void StartAnimation()
        {
            m_GameController.PlayIntroAnimation();
        }
    }
}
