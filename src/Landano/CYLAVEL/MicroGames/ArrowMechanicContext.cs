/*
 * Sets up the arrow-swipe micro-game by initializing its arrow controller and its optional
 * multi-aspect link after the base context. It forwards success or failure to the current play
 * state, and offers a hand hint between two given points.
 */
using System;
using Landano.CYLAVEL.Debug;
using Landano.CYLAVEL.GameScene;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class ArrowMechanicContext : MicroGameContext
    { 
        [SerializeField] private BaseArrowGameController m_ArrowGameController;
        [SerializeField] private MultiAspectAssetLink m_MultiAspectLink;
        public override void Initialize(string microGameID, int difficulty, float transitionDurationModifier, Action<bool> onMicroGameResult, Action<bool> onMicroGameComplete,
            TelraTia.SeededRandom.Random random, TimerVisual timerVisual, GameObject microGameVisual, WinFailVisual winFailVisual, HandHintManager handHint, DebugDashboard inGameDashboard = null)
        {
            base.Initialize(microGameID, difficulty, transitionDurationModifier, onMicroGameResult, onMicroGameComplete, random, timerVisual, microGameVisual, winFailVisual, handHint, inGameDashboard);
            // Runs after base.Initialize and passes this context together with its m_Random.
            m_ArrowGameController.Initialize(this, m_Random);
            if (m_MultiAspectLink != null)
            {
                m_MultiAspectLink.Initialize(m_MicroGameVisual);
                m_MultiAspectLink.RefreshMultiAspect();
            }
        }

        /// <summary>
        /// The endpoints are stored before SetUpHandHint so the hint is built from them; the hint
        /// starts afterwards.
        /// </summary>
        public void StartHandHint(Vector3 startPosition, Vector3 endPosition)
        {
            m_HintStartLocation = startPosition;
            m_HintEndLocation = endPosition;
            SetUpHandHint();
            StartHandHint();
        }

        public override void ReleaseMicroGame()
        {
            // The controller is cleared after the base release.
            base.ReleaseMicroGame();
            m_ArrowGameController.Clear();
        }
        public void TriggerSuccess()
        {
            // Forwards only while the current state is an ArrowMechanicPlayState; in any other
            // state the call does nothing.
            ArrowMechanicPlayState playState = m_CurrentState as ArrowMechanicPlayState;
            if (playState != null)
            {
                playState.TriggerSuccess();
            }
        }
        public void TriggerFail()
        {
            // Same guard as TriggerSuccess.
            ArrowMechanicPlayState playState = m_CurrentState as ArrowMechanicPlayState;
            if (playState != null)
            {
                playState.TriggerFail();
            }
        }
    }
}
