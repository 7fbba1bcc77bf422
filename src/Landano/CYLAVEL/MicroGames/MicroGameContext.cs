using System;
using System.Text;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Debug;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The state machine of one micro game, on the root of its controller prefab. The game run hands it, through
	/// Initialize, what it plays with (its visual, difficulty, seeded random, the shared timer and win/fail visuals, the
	/// hand hint) and the two callbacks it reports to: the result once the play state has decided it, and the end of the
	/// game once its success or fail state is over.
	/// </summary>
	public class MicroGameContext : Context
	{
		#region Constants
		/// <summary>
		/// Seconds the run shows a game's instructions when the game does not say otherwise.
		/// </summary>
		private const float DEFAULT_INSTRUCTION_DURATION = 1.5f;
		#endregion

		#region Vars
		/// <summary>
		/// True for games won by lasting until the play timer runs out, false for games lost that way.
		/// </summary>
		[SerializeField]
		protected bool m_SucceedOnTimerExpire;

		/// <summary>
		/// The kind of hand hint the game shows; NONE for none.
		/// </summary>
		[SerializeField]
		protected HandHintManager.eHandHintType m_HandHintType = HandHintManager.eHandHintType.NONE;

		protected string m_MicroGameID;
		protected int m_Difficulty;
		protected float m_TransitionDurationModifier = 1f;
		protected TelraTia.SeededRandom.Random m_Random;
		protected TimerVisual m_TimerVisual;
		protected AssetVisual m_MicroGameVisual;
		protected WinFailVisual m_WinFailVisual;
		protected HandHintManager m_HandHint;
		protected DebugDashboard m_InGameDashboard;

		/// <summary>
		/// Where the hand hint starts and, for drag hints, where it ends; set by the games before SetUpHandHint.
		/// </summary>
		protected Vector3 m_HintStartLocation;
		protected Vector3 m_HintEndLocation;

		private Action<bool> m_OnMicroGameResult;
		private Action<bool> m_OnMicroGameComplete;
		private bool m_HasSucceeded;
		#endregion

		#region Public properties
		public string MicroGameID
		{
			get { return m_MicroGameID; }
		}

		/// <summary>
		/// The difficulty index, 0 to 6, that the game's tuning tables are read at.
		/// </summary>
		public int Difficulty
		{
			get { return m_Difficulty; }
		}

		/// <summary>
		/// Scales the length of the result animations: below 1 once the run has gone faster.
		/// </summary>
		public float TransitionDurationModifier
		{
			get { return m_TransitionDurationModifier; }
		}

		public TelraTia.SeededRandom.Random Random
		{
			get { return m_Random; }
		}

		public TimerVisual TimerVisual
		{
			get { return m_TimerVisual; }
		}

		/// <summary>
		/// The game's visuals, found by name.
		/// </summary>
		public AssetVisual MicroGameVisual
		{
			get { return m_MicroGameVisual; }
		}

		public WinFailVisual WinFailVisual
		{
			get { return m_WinFailVisual; }
		}

		public bool SucceedOnTimerExpire
		{
			get { return m_SucceedOnTimerExpire; }
		}

		/// <summary>
		/// Seconds the run shows the instructions; a negative value keeps them until the game hides them.
		/// </summary>
		public virtual float InstructionDuration
		{
			get { return DEFAULT_INSTRUCTION_DURATION; }
		}

		/// <summary>
		/// True while the game has a hand hint that the player has not yet got past.
		/// </summary>
		public bool ShouldShowHandHint
		{
			get { return m_HandHintType != HandHintManager.eHandHintType.NONE && !HandHintManager.HasPassedHintForID(m_MicroGameID); }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Takes what the run hands the game, then resets the game and its states for a new play and sets up its hand
		/// hint. The visual, random and difficulty are set first, as the games' resets read them.
		/// </summary>
		public virtual void Initialize(string microGameID, int difficulty, float transitionDurationModifier, Action<bool> onMicroGameResult, Action<bool> onMicroGameComplete,
			TelraTia.SeededRandom.Random random, TimerVisual timerVisual, GameObject microGameVisual, WinFailVisual winFailVisual, HandHintManager handHint, DebugDashboard inGameDashboard = null)
		{
			m_MicroGameID = microGameID;
			m_Difficulty = difficulty;
			m_TransitionDurationModifier = transitionDurationModifier;
			m_OnMicroGameResult = onMicroGameResult;
			m_OnMicroGameComplete = onMicroGameComplete;
			m_Random = random;
			m_TimerVisual = timerVisual;
			m_MicroGameVisual = microGameVisual.GetComponent<AssetVisual>();
			m_WinFailVisual = winFailVisual;
			m_HandHint = handHint;
			m_InGameDashboard = inGameDashboard;

			ResetMicroGame();
			if(m_HandHintType != HandHintManager.eHandHintType.NONE)
			{
				SetUpHandHint();
			}
			ShowDebugConfig();
		}

		/// <summary>
		/// Resets the game for a new play: no state runs and every state is reset.
		/// </summary>
		public virtual void ResetMicroGame()
		{
			m_HasSucceeded = false;

			for(int i = 0; i < m_States.Count; ++i)
			{
				MicroGameState state = m_States[i] as MicroGameState;
				if(state != null)
				{
					state.ResetState();
					state.OnStateDone = OnResultStateDone;
				}
			}
		}

		/// <summary>
		/// Starts the game at its intro, or at its play state when it has no intro.
		/// </summary>
		public void StartMicroGame()
		{
			SetCurrentState(GetState(eMicroGameStateId.INTRO_STATE) != null ? eMicroGameStateId.INTRO_STATE : eMicroGameStateId.PLAY_STATE);
		}

		/// <summary>
		/// Called by the play state once it has decided the result: reports it to the run.
		/// </summary>
		public void OnPlayStateComplete()
		{
			MicroGamePlayState playState = m_CurrentState as MicroGamePlayState;
			m_HasSucceeded = playState != null && playState.HasSucceeded;

			if(m_OnMicroGameResult != null)
			{
				m_OnMicroGameResult(m_HasSucceeded);
			}
		}

		/// <summary>
		/// Ends the game and lets go of what the run handed it; its visual is hidden until the run hands it again.
		/// </summary>
		public virtual void ReleaseMicroGame()
		{
			SetCurrentState(null);

			for(int i = 0; i < m_States.Count; ++i)
			{
				MicroGameState state = m_States[i] as MicroGameState;
				if(state != null)
				{
					state.ReleaseState();
				}
			}

			if(m_HandHint != null)
			{
				StopHandHint();
			}

			if(m_MicroGameVisual != null)
			{
				m_MicroGameVisual.gameObject.SetActive(false);
			}

			m_MicroGameVisual = null;
			m_OnMicroGameResult = null;
			m_OnMicroGameComplete = null;
		}

		/// <summary>
		/// The player got past the hand hint: it is not shown for this game again.
		/// </summary>
		public void SucceedHint()
		{
			m_HandHint.SucceedHint(m_MicroGameID);
		}

		/// <summary>
		/// Shows the hand hint from its start location, unless the player has already got past it.
		/// </summary>
		public virtual void StartHandHint()
		{
			if(ShouldShowHandHint)
			{
				m_HandHint.EnableAndStartHint();
			}
		}

		/// <summary>
		/// Shows the hand hint between the given locations.
		/// </summary>
		public virtual void StartHandHint(Vector3 startPosition, Vector3 endPosition = default(Vector3))
		{
			m_HintStartLocation = startPosition;
			m_HintEndLocation = endPosition;
			SetUpHandHint();
			StartHandHint();
		}

		public void StopHandHint()
		{
			m_HandHint.DisableAndStopHint();
		}

		public void PlayHandHint()
		{
			m_HandHint.PlayHint();
		}

		public void PlayUpHandHint()
		{
			m_HandHint.PlayUpHint();
		}

		public float GetHandHintDuration()
		{
			return m_HandHint.GetHintDuration();
		}

		/// <summary>
		/// Binds each track of the director's timeline to the part of the game's visual named as the track.
		/// </summary>
		public void BindTimelineToVisual(PlayableDirector director)
		{
			TimelineAsset timeline = director.playableAsset as TimelineAsset;
			if(timeline == null)
			{
				return;
			}

			foreach(TrackAsset track in timeline.GetOutputTracks())
			{
				Transform part = m_MicroGameVisual.GetAsset<Transform>(track.name);
				if(part != null)
				{
					director.SetGenericBinding(track, part.gameObject);
				}
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Sets the hand hint up at the hint locations.
		/// </summary>
		protected virtual void SetUpHandHint()
		{
			m_HandHint.Initialize(m_HandHintType, m_HintStartLocation, m_HintEndLocation);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// A state done with nothing after it is the success or fail state ending: the game is over.
		/// </summary>
		private void OnResultStateDone()
		{
			if(m_CurrentState == null && m_OnMicroGameComplete != null)
			{
				m_OnMicroGameComplete(m_HasSucceeded);
			}
		}

		/// <summary>
		/// Shows the game's tuning on the in-game debug panel: the tables of the configurations that hold its key.
		/// </summary>
		private void ShowDebugConfig()
		{
			if(m_InGameDashboard == null)
			{
				return;
			}

			ConfigLoader configs = Singleton<ConfigLoader>.Instance;
			StringBuilder config = new StringBuilder(m_MicroGameID);
			config.Append(configs.HoldToFlyConfig.ToString(m_MicroGameID));
			config.Append(configs.ProtectConfig.ToString(m_MicroGameID));
			config.Append(configs.MemoryNoSequenceConfiguration.ToString(m_MicroGameID));
			m_InGameDashboard.ShowConfig(config.ToString());
		}
		#endregion
	}
}
