/*
 * Success state for the steps-up game, lasting 2.1 s. It starts the generic success animation
 * after a delay scaled by the transition modifier.
 */
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class StepsUpSuccessState : MicroGameSuccessState
    {
        // Attribute
        private const float STATE_DURATION = 2.1f;
        private const float DELAY_FOR_GENERIC_DISPLAY = 1.7f;

        // Refs
        [SerializeField] private StepsUpGameController m_GameController = null;

        private Timer m_Timer = new Timer();

        public StepsUpSuccessState() : base()
        {
        }

        protected override float StateDuration => STATE_DURATION;

        protected override void Awake()
        {
            base.Awake();

            // The callback is bound once here; OnBegin only restarts the timer.
            m_Timer.m_OnDone = OnClimbingDone;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            // With a modifier of 1 the generic animation starts 1.7 s in. The timer only advances
            // through UpdateState.
            m_Timer.Start(DELAY_FOR_GENERIC_DISPLAY * m_MicroGameContext.TransitionDurationModifier);
        }

        public override void UpdateState()
		{
			base.UpdateState();

            m_Timer.Update();
		}

        private void OnClimbingDone()
        {
            TriggerGenericSuccessAnimation();
        }
    }
}
