/*
 * Runs the play phase of tap-to-jump. The state lasts as long as the level takes to scroll at the
 * context's speed, and each update passes the timer's ratio to the controller. A hand hint fires
 * once, one hint duration before the first jump zone. OnJumpFailed sends a failed jump to the
 * micro game failure path.
 */
using Landano.CYLAVEL.MicroGames.TapToJump;
using Landano.CYLAVEL.StateMachineSystem;

namespace Landano.CYLAVEL.MicroGames
{
    public class TapToJumpPlayState : MicroGamePlayState
    {
        protected bool       m_IsShowingHandDown;
        protected float      m_HandHintTriggerTime;

        protected override float StateDuration
        {
            // For example, a level length of 60 at speed 12 gives a 5-second state.
            get { return Controller.LevelLength / ((TapToJumpContext)m_MicroGameContext).Speed; }
        }

        protected TapToJumpController Controller
        {
            get { return ((TapToJumpContext)m_MicroGameContext).Controller; }
        }

        protected TapToJumpContext TapToJumpContext
        {
            get { return (TapToJumpContext)m_MicroGameContext; }
        }

        public override void OnBegin()
        {
            base.OnBegin();

            Controller.StartRun();

            m_IsShowingHandDown   = false;

            // Plays the hint action one hint duration before the first jump, only triggering once.
            m_MicroGameContext.StartHandHint();
            float firstJumpZoneTime = Controller.GetFirstJumpZoneTime();
            // If the first jump zone comes sooner than the hint duration, this value is negative
            // and the hint plays on the first update.
            m_HandHintTriggerTime = firstJumpZoneTime - m_MicroGameContext.GetHandHintDuration();
        }

        public override void UpdateState()
        {
            base.UpdateState();

            Controller.UpdateProgress(m_StateTimer.Ratio);

            // m_IsShowingHandDown makes sure the hint is played only once per run.
            if (!m_IsShowingHandDown && m_StateTimer.TimeSpent >= m_HandHintTriggerTime)
            {
                TapToJumpContext.PlayHandHint();
                m_IsShowingHandDown = true;
            }
        }

        public virtual void OnJumpFailed()
        {
            OnMicroGameFailed();
        }
    }
}
