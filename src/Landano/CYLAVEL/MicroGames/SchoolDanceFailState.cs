/*
 * Fail state lasting 2 seconds that, 1.5 seconds after it begins, triggers the generic fail
 * animation from a timer stepped in UpdateState.
 */
using UnityEngine;
using TelraTia.Extensions;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
    public class SchoolDanceFailState : MicroGameFailState
    {
        private const float STATE_DURATION = 2;
        private const float DELAY_FOR_GENERIC_DISPLAY = 1.5f;

        /// <summary>
        /// Created with no duration; the real delay is passed when it starts in OnBegin, and its
        /// callback is set once in Awake.
        /// </summary>
        private Timer m_Timer = new Timer(0);

        protected override float StateDuration => STATE_DURATION;

        protected override void Awake()
        {
            base.Awake();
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
