using System;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Debug;
using Landano.CYLAVEL.MicroGames;
using UnityEngine;

namespace Landano.CYLAVEL.GameScene
{
	/// <summary>
	/// A game run, from the menu-to-game transition to game over: it plays the selector's micro games one after the
	/// other, hands each its context (difficulty, seeded random, the shared timer, win/fail visual and hand hint), takes
	/// a life for each loss, and moves the difficulty on through its progression. Its states are the stages of the run
	/// (eGameRunStateId).
	/// </summary>
	public class GameRunContext : Context
	{
		#region Constants
		private const string LOG_CHANNEL = "CYLAVEL.GameScene";
		private const string MICRO_GAME_NOT_READY_ERROR_FORMAT = "The micro game '{0}' has no controller or visuals to play; the run can't go on.";
		#endregion

		#region Vars
		[SerializeField]
		private GameRunProgression m_GameRunProgression;
		[SerializeField]
		private TimerVisual m_TimerVisual;
		[SerializeField]
		private WinFailVisual m_WinFailVisual;
		[SerializeField]
		private HandHintManager m_HandHintManager;
		[SerializeField]
		private DebugDashboard m_DebugDashboard;
		[SerializeField]
		private PauseMenu m_PauseMenu;

		private MicroGameSelector m_MicroGameSelector;
		private FullScreenTransition m_FullScreenTransition;
		private int m_LivesLeft;
		private int m_NumMicroGamesPlayed;
		private MicroGameSelector.sMicroGamePrefab m_CurrentMicroGame;
		private bool m_LastMicroGameSucceeded;
		#endregion

		#region Events
		/// <summary>
		/// A micro game was handed its context, with its data and difficulty index.
		/// </summary>
		public event Action<MicroGameData, int> OnMicroGameInitialized;
		#endregion

		#region Public properties
		public int LivesLeft
		{
			get { return m_LivesLeft; }
		}

		public int StarsEarned
		{
			get { return m_GameRunProgression.StarsEarned; }
		}

		public int StarsEarnedInLastMicroGame
		{
			get { return m_GameRunProgression.StarEarnedInLastMicroGame; }
		}

		public GameRunProgression Progression
		{
			get { return m_GameRunProgression; }
		}

		public FullScreenTransition Transition
		{
			get { return m_FullScreenTransition; }
		}

		public MicroGameSelector Selector
		{
			get { return m_MicroGameSelector; }
		}

		public PauseMenu PauseMenu
		{
			get { return m_PauseMenu; }
		}

		/// <summary>
		/// The micro game being played, or about to be; null between its release and the next.
		/// </summary>
		public MicroGameContext CurrentMicroGame
		{
			get { return m_CurrentMicroGame.Context; }
		}

		public MicroGameData CurrentMicroGameData
		{
			get { return m_CurrentMicroGame.Data; }
		}

		public bool LastMicroGameSucceeded
		{
			get { return m_LastMicroGameSucceeded; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Readies a run with the given lives; <paramref name="onInitialized"/> is called once the selector has the
		/// first micro game loaded.
		/// </summary>
		public void Initialize(MicroGameSelector selector, FullScreenTransition transition, int startingLives, Action onInitialized)
		{
			m_MicroGameSelector = selector;
			m_FullScreenTransition = transition;
			m_LivesLeft = startingLives;
			m_NumMicroGamesPlayed = 0;

			m_GameRunProgression.Initialize();
			m_DebugDashboard.RunInformation = selector.GetDebugInformation();

			selector.InitializeMicroGames(onInitialized);
		}

		/// <summary>
		/// Starts the run: the transition opens on the first micro game.
		/// </summary>
		public void StartRun()
		{
			SetCurrentState(eGameRunStateId.START_STATE);
		}

		/// <summary>
		/// Told by the success state of the micro game being played: the win counts for the run.
		/// </summary>
		public void OnMicroGameSuccess(string microGameID, int difficulty)
		{
			if (m_CurrentMicroGame.Data != null && m_CurrentMicroGame.Data.MicroGameID == microGameID)
			{
				m_GameRunProgression.OnMicroGameCompleted(m_CurrentMicroGame.Data, true);
			}
		}

		/// <summary>
		/// The player quit: the run ends where it is, and the stars earned are not kept.
		/// </summary>
		public void OnQuit()
		{
			SetCurrentState(null);
			ReleaseCurrentMicroGame();
			m_MicroGameSelector.Release();
		}

		/// <summary>
		/// Takes the selector's next micro game and hands it its context, at the run's difficulty and speed. False,
		/// having said so, when the selector has no game ready to play.
		/// </summary>
		public bool PrepareNextMicroGame()
		{
			m_CurrentMicroGame = m_MicroGameSelector.GetNextMicroGame(m_NumMicroGamesPlayed);
			if (m_CurrentMicroGame.Context == null || m_CurrentMicroGame.VisualsPrefabInstance == null)
			{
				DCDebudge.LogErrorFormat(LOG_CHANNEL, MICRO_GAME_NOT_READY_ERROR_FORMAT, m_CurrentMicroGame.Data != null ? m_CurrentMicroGame.Data.MicroGameID : null);
				return false;
			}

			m_NumMicroGamesPlayed++;
			MicroGameData data = m_CurrentMicroGame.Data;
			int difficulty = m_GameRunProgression.DifficultyAsIndex;
			TelemetrySharedData.m_PlayingDifficulty = m_GameRunProgression.GetDifficulty();

			m_CurrentMicroGame.Context.gameObject.SetActive(true);
			m_CurrentMicroGame.VisualsPrefabInstance.SetActive(true);
			m_CurrentMicroGame.Context.Initialize(data.MicroGameID, difficulty, m_GameRunProgression.GetTransitionDurationModifier(),
				OnMicroGameResult, OnMicroGameComplete, m_MicroGameSelector.Random, m_TimerVisual, m_CurrentMicroGame.VisualsPrefabInstance,
				m_WinFailVisual, m_HandHintManager, m_DebugDashboard);

			if (OnMicroGameInitialized != null)
			{
				OnMicroGameInitialized(data, difficulty);
			}
			return true;
		}

		/// <summary>
		/// Hands the micro game played back to the selector.
		/// </summary>
		public void ReleaseCurrentMicroGame()
		{
			if (m_CurrentMicroGame.Context != null)
			{
				m_MicroGameSelector.ReleaseMicroGame(m_CurrentMicroGame);
				m_CurrentMicroGame = new MicroGameSelector.sMicroGamePrefab();
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The micro game's play state decided: a loss costs a life and counts for the run (a win counts when its
		/// success state tells OnMicroGameSuccess).
		/// </summary>
		private void OnMicroGameResult(bool success)
		{
			m_LastMicroGameSucceeded = success;
			if (!success)
			{
				m_LivesLeft--;
				m_GameRunProgression.OnMicroGameCompleted(m_CurrentMicroGame.Data, false);
			}
		}

		/// <summary>
		/// The micro game's result state is over: the run moves on from it.
		/// </summary>
		private void OnMicroGameComplete(bool success)
		{
			if (m_CurrentState is GameRunMicroGameState)
			{
				m_CurrentState.IsDone = true;
			}
		}
		#endregion
	}
}
