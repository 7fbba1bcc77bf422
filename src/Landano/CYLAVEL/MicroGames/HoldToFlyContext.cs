/*
 * Connects a HoldToFlyController to the micro game lifecycle. Initialize runs the base setup, then
 * passes the visual, difficulty and random source to the controller. Reset and release both call
 * the controller's ResetState after the base. The hand hint reads its start and end points from
 * two optional anchor transforms just before the base starts it.
 */
using System;
using UnityEngine;

using TelraTia.SeededRandom;
using Landano.CYLAVEL.GameScene;

namespace Landano.CYLAVEL.MicroGames
{
    public class HoldToFlyContext : MicroGameContext
    {
        /// <summary>
        /// Returned through InstructionDuration as 2 seconds.
        /// </summary>
        private const float INSTRUCTION_DURATION = 2.0f;

        [SerializeField] protected HoldToFlyController m_Controller;
        [SerializeField] protected Transform m_HintAnchor;
        [SerializeField] protected Transform m_HintEndAnchor;

        public override float InstructionDuration => INSTRUCTION_DURATION;
        public override void Initialize(string microGameID, int difficulty, float transitionDurationModifier, Action<bool> onMicroGameResult, Action<bool> onMicroGameComplete, TelraTia.SeededRandom.Random random, TimerVisual timerVisual, GameObject minigameVisual, WinFailVisual winFailVisual, HandHintManager handHint, Debug.DebugDashboard inGameDashboard = null)
        {
            base.Initialize(microGameID, difficulty, transitionDurationModifier, onMicroGameResult, onMicroGameComplete, random, timerVisual, minigameVisual, winFailVisual, handHint, inGameDashboard);

            m_Controller.Initialize(m_MicroGameVisual, difficulty, m_Random);
        }

        public override void ResetMicroGame()
        {
            base.ResetMicroGame();

            m_Controller.ResetState();
        }

        public override void ReleaseMicroGame()
        {
            base.ReleaseMicroGame();

            m_Controller.ResetState();
        }

        public override void StartHandHint()
        {
            // Reading the locations first means the hint uses the anchors' positions at the moment
            // it starts.
            SetUpHandHint();

            base.StartHandHint();
        }

        protected override void SetUpHandHint()
        {
            // A missing anchor leaves the earlier location unchanged.
            if(m_HintAnchor != null)
            {
                m_HintStartLocation = m_HintAnchor.position;
            }

            if(m_HintEndAnchor != null)
            {
                m_HintEndLocation = m_HintEndAnchor.position;
            }

            base.SetUpHandHint();
        }
    }
}
