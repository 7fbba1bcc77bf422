/*
 * Intro state for the memory game. Before the base intro begins, it binds its intro timeline, if
 * one is set, to the micro game visual. It also exposes ShowHintText, which asks the game run's
 * micro game state to show its instruction text. That state is looked up through the scene service
 * locator on first use and then cached.
 */
using Ease = TelraTia.Extensions.EaseExtensions.Easing;
using UnityEngine;
using UnityEngine.Playables;
using DG.Tweening;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.GameFX;
using TelraTia.Extensions;
using TelraTia.DataStructures;
using TelraTia.Utilities;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Bat Girl's intro state through direct inheritance.
    /// </summary>
    public class BatGirlMemoryGameIntroState : MicroGameIntroState
    {
        const string VISUALS_REF_KEY = "Memorization";

        /// <summary>
        /// Filled on the first read of CurrentGameRunMicroGameState and never cleared here, so the
        /// first state found is kept.
        /// </summary>
        GameRunMicroGameState m_GameRunMicroGameState = null;

        GameRunMicroGameState CurrentGameRunMicroGameState
        {
            get
            {
                if (m_GameRunMicroGameState == null)
                {
                    SceneServiceLocator serviceLocator = SceneServiceLocator.Instance;
                    GameRunContext gameRunContext = serviceLocator.GetService<GameRunContext>();

                    // The direct cast throws if the state registered under this id is not a
                    // GameRunMicroGameState.
                    m_GameRunMicroGameState = (GameRunMicroGameState)gameRunContext.GetState((string)eGameRunStateId.MICROGAME_STATE);
                }

                return m_GameRunMicroGameState;
            }
        }

        public override void OnBegin()
        {
            if (m_IntroTimeline != null)
            {
                // Binding happens before base.OnBegin, so the timeline is tied to the visual
                // before the base intro runs.
                m_MicroGameContext.BindTimelineToVisual(m_IntroTimeline);
            }

            base.OnBegin();
        }

        public void ShowHintText()
        {
            CurrentGameRunMicroGameState.ShowInstructionText();
        }
    }
}
