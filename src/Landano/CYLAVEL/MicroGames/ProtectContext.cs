/*
 * Context for the protect microgames. It initializes its controller alongside the base context and
 * hides the game run's instruction text when the play state begins. It resets the controller on
 * both reset and release. The run's microgame state is fetched lazily from the scene service
 * locator and then cached. Subclasses choose their settings by overriding MicroGameConfigKey.
 */
using System;
using TelraTia.SeededRandom;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Debug;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.Input;
using Landano.CYLAVEL.Saving;
using Landano.CYLAVEL.TouchSystem;
using TelraTia.Analytics;
using TelraTia.Pooling;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	public class ProtectContext : MicroGameContext
	{
		private const float INSTRUCTION_DURATION = -1f;

		[SerializeField]
		protected ProtectController m_Controller;
		protected GameScene.GameRunMicroGameState m_GameRunMicroGameState;

		protected GameScene.GameRunMicroGameState CurrentGameRunMicroGameState
		{
			get
			{
				if (m_GameRunMicroGameState == null)
				{
					// Looked up on first use and reused afterwards; the result is cast, so a state
					// of any other type throws.
					m_GameRunMicroGameState = (GameScene.GameRunMicroGameState)SceneServiceLocator.Instance.GetService<GameRunContext>().GetState(eGameRunStateId.MICROGAME_STATE);
				}

				return m_GameRunMicroGameState;
			}
		}
		
		public virtual string MicroGameConfigKey => Configurations.ProtectConfig.FOOD_FIGHT_CONFIG_KEY;
		public override float InstructionDuration => INSTRUCTION_DURATION;

		public override void Initialize(string microGameID, int difficulty, float transitionDurationModifier,
			Action<bool> onMicroGameResult, Action<bool> onMicroGameComplete, TelraTia.SeededRandom.Random random, TimerVisual timerVisual,
			GameObject minigameVisual, WinFailVisual winFailVisual, HandHintManager handHint, DebugDashboard inGameDashboard = null)
		{
			base.Initialize(microGameID, difficulty, transitionDurationModifier, onMicroGameResult, onMicroGameComplete, 
				random, timerVisual, minigameVisual, winFailVisual, handHint, inGameDashboard);

			// Runs after base initialization so the controller receives the context's visual and
			// random instance.
			m_Controller.Initialize(this, m_MicroGameVisual, difficulty, m_Random);
			ProtectPlayingState protectPlayingState = GetState(eMicroGameStateId.PLAY_STATE) as ProtectPlayingState;
			if (protectPlayingState != null)
			{
				// Removing the handler first keeps a single subscription when Initialize is called
				// again on the same context.
				protectPlayingState.m_OnStateBegin -= HideInstruction;
				protectPlayingState.m_OnStateBegin += HideInstruction;
			}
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

		public override void StartHandHint(Vector3 startPosition, Vector3 endPosition = default(Vector3))
		{
			// The positions are stored in the context's hint fields first, then setup runs, then
			// the parameterless start.
			m_HintStartLocation = startPosition;
			m_HintEndLocation = endPosition;
			SetUpHandHint();
			StartHandHint();
		}

		void HideInstruction(State state)
		{
			CurrentGameRunMicroGameState.HideInstructionText();
		}
	}
}
