/*
 * Play state for arrow-swipe micro-games. It takes its duration from the arrow-swipe configuration
 * and starts and stops the linked arrow controller alongside the base state's begin and end. It
 * also exposes public success and fail triggers that forward to the base outcome hooks.
 */
using UnityEngine;
using Landano.CYLAVEL.Common;
using UnityEngine.Assertions;
using TelraTia.SeededRandom;

namespace Landano.CYLAVEL.MicroGames
{
    public class ArrowMechanicPlayState : MicroGamePlayState
    {
        [SerializeField] private BaseArrowGameController m_ArrowGameController;

        protected override float StateDuration
        {
            get
            {
                if (m_ArrowGameController.Config != null)
                {
                    // Difficulty is used as an index into the Time list. The micro-game ID must
                    // match a configured entry, and Difficulty must lie within that list.
                    return Singleton<ConfigLoader>.Instance.ArrowSwipeConfiguration.GetDifficultyForMicroGame(m_MicroGameContext.MicroGameID).Time[m_MicroGameContext.Difficulty];
                }
                else
                {
                    return base.StateDuration;
                }
            }
        }

        public override void OnBegin()
        {
            base.OnBegin();
            m_ArrowGameController.OnGameStart();
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_ArrowGameController.OnGameEnded();
        }

        public void TriggerSuccess()
        {
            OnMicroGameSucceeded();
        }

        public void TriggerFail()
        {
            OnMicroGameFailed();
        }
    }
}
