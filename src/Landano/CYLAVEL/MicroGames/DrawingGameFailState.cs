/*
 * Fail state for the drawing game that lasts 1.5 seconds and triggers the generic fail animation
 * from a timer callback. The timer starts with zero delay in OnBegin and advances in UpdateState.
 */
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class DrawingGameFailState : MicroGameFailState
    {
        private const float STATE_DURATION = 1.5f;
        private const float DELAY_FOR_GENERIC_DISPLAY = 0f;

        private Timer m_Timer = new Timer(0);

        protected override float StateDuration { get { return STATE_DURATION; } }

        protected override void Awake()
        {
            base.Awake();
            // The callback is wired in Awake so that it is in place before OnBegin starts the
            // timer.
            m_Timer.m_OnDone = OnAnimShown;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_Timer.Start(DELAY_FOR_GENERIC_DISPLAY);
        }

        public override void UpdateState()
        {
            base.UpdateState();

            m_Timer.Update();
        }

        private void OnAnimShown()
        {
            TriggerGenericFailAnimation();
        }

    }
}
