/*
 * Intro state for the roof game that replaces the base state timer with a run-in timer. ResetState
 * reads the run-in length from the controller, resets the timer and places the level and
 * character. UpdateState passes the timer's ratio to the controller each frame. The state ends
 * through OnStateTimerExpired when the run-in timer finishes, not when the base timer does.
 * StartRunIn starts that timer together with the landing and run sounds.
 */
using UnityEngine;
using TelraTia.DataStructures;
using TelraTia.Utilities;
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// A subclass of MicroGameIntroState.
    /// Plays the intro audio and runs the character in before the game starts.
    /// </summary>
    public class BatGirlWalkOnRoofIntroState : MicroGameIntroState
    {
        const string HARLEY_LAUGH_ANIMATION_NAME = "Laugh";
        const string AMBIENCE_AUDIO_EVENT = "CYLAVEL_IG_Amb_CityExt";
        const string INTRO_AUDIO_EVENT = "CYLAVEL_BgRR_Intro";

        /// <summary>
        /// Serialized, but ResetState sets it to 1, so the controller is given the full level
        /// ratio.
        /// </summary>
        [SerializeField] float m_LevelRatio = 0f;

        LandanoAnimator m_EnemyAnimator = null;

        Timer m_RunInTimer = new Timer(0f);

        protected BatGirlWalkOnRoofController Controller { get => (BatGirlWalkOnRoofController)((TapToJumpContext)m_MicroGameContext).Controller; }

        protected override void Awake()
        {
            base.Awake();

            // With the base timer's callback cleared, its expiry no longer ends the state; the
            // run-in timer's completion calls OnStateTimerExpired instead.
            m_StateTimer.m_OnDone = null;
            m_RunInTimer.m_OnDone = OnStateTimerExpired;
        }

        public override void ResetState()
        {
            base.ResetState();
            
            m_EnemyAnimator = m_MicroGameContext.MicroGameVisual.GetAsset<LandanoAnimator>("EnemyAnimator");
            m_EnemyAnimator.Play(HARLEY_LAUGH_ANIMATION_NAME);
        
            // StartTime is set before Reset, so the reset applies the controller's current run-in
            // duration.
            m_RunInTimer.StartTime = Controller.IntroRunInDuration;
            m_RunInTimer.Reset();
        
            m_LevelRatio = 1f;
            // Called once here so the level and character are placed before the first update.
            Controller.UpdateIntro(m_LevelRatio, m_RunInTimer.Ratio);
        }
        
        public override void OnBegin()
        {
            base.OnBegin();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = INTRO_AUDIO_EVENT,
            });
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = AMBIENCE_AUDIO_EVENT,
            });
            m_EnemyAnimator.Play(HARLEY_LAUGH_ANIMATION_NAME);
        }
        
        public override void UpdateState()
        {
            base.UpdateState();
            m_RunInTimer.Update();
            // The timer advances before its ratio is read, so the controller receives this frame's
            // progress.
            Controller.UpdateIntro(m_LevelRatio, m_RunInTimer.Ratio);
        }
        
        public override void ReleaseState()
        {
            base.ReleaseState();
        
            // Dropped on release; ResetState fetches it again.
            m_EnemyAnimator = null;
        }
        
        public void StartRunIn()
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = BatGirlWalkOnRoofCharacter.LAND_AUDIO_EVENT,
            });

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = BatGirlWalkOnRoofCharacter.RUN_AUDIO_EVENT,
            });
            // Started without an argument, relying on the StartTime set in ResetState.
            m_RunInTimer.Start();
        }
    }
}
