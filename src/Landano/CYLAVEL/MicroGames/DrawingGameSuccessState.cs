/*
 * Success state for the drawing game that lasts 1.5 seconds. A timer started in OnBegin and
 * advanced in UpdateState waits one second before its callback triggers the generic success
 * animation.
 */
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class DrawingGameSuccessState : MicroGameSuccessState
    {
        private const float STATE_DURATION = 1.5f;
        private const float DELAY_FOR_GENERIC_DISPLAY = 1f;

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
            TriggerGenericSuccessAnimation();
        }
    }
} 
