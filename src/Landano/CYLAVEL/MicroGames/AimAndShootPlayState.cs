/*
 * Runs the play phase of the aim-and-shoot micro-game. It initializes the controller on reset,
 * enables taps on begin and advances the controller each update with the state timer. It turns the
 * controller's single tap result into a pass or a failure, and presses and lifts the hand hint
 * from the controller's time to target.
 */
using Landano.CYLAVEL.Common;
using System;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class AimAndShootPlayState : MicroGamePlayState
    {
        /// <summary>
        /// Read from config by difficulty and the controller's ConfigName, so m_Controller must be
        /// assigned before this is read.
        /// </summary>
        protected override float StateDuration =>
            ConfigLoader.Instance.AimAndShootConfig.GetStateDuration(m_MicroGameContext.Difficulty, m_Controller.ConfigName);

        [SerializeField]
        protected AimAndShootController m_Controller;

        protected bool m_IsHandHintDown;

        public override void ResetState()
        {
            base.ResetState();
            
            m_Controller.Initialize(OnTouchResult, m_MicroGameContext.MicroGameVisual, m_MicroGameContext.Random,
                m_MicroGameContext.Difficulty);
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_Controller.IsHandlingTouches = true;
            
            m_MicroGameContext.StartHandHint();
        }

        public override void UpdateState()
        {
            base.UpdateState();

            m_Controller.UpdateProgress(m_StateTimer.Ratio, m_StateTimer.TimeSpent);

            var timeToTarget = m_Controller.CurrentTimeToTarget;
            // Presses the hint once when the aim point is due at the target within the hint's
            // duration; the m_IsHandHintDown latch keeps it from replaying every frame. The hint
            // lifts only after the edge is passed and the aim point has left the target.
            if (!m_IsHandHintDown && timeToTarget > 0f && timeToTarget < m_MicroGameContext.GetHandHintDuration())
            {
                m_IsHandHintDown = true;
                
                m_MicroGameContext.PlayHandHint();
            }
            else if (m_IsHandHintDown && timeToTarget < 0f && !m_Controller.IsInZone())
            {
                m_IsHandHintDown = false;
                
                m_MicroGameContext.PlayUpHandHint();
            }
        }

        public override void OnEnd()
        {
            base.OnEnd();
         
            m_MicroGameContext.StopHandHint();
        }

        public override void ReleaseState()
        {
            base.ReleaseState();
            
            m_Controller.Release();
        }

        protected virtual void OnTouchResult(bool success)
        {
            if (success)
            {
                m_MicroGameContext.SucceedHint();
                
                // A hit sets PassRatio to 1; a miss fails the micro-game at once.
                PassRatio = 1f;
            }
            else
            {
                OnMicroGameFailed();
            }
        }
    }
}
