using System.Collections.Generic;
using System.Linq;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Debug;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.MicroGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A game run as the flow opens it: the main menu's part (the selector's bag and the menu-to-game transition) is
	/// done here, then the flow's PLAY action loads the game scene, whose GameSceneView hands them to the run. The
	/// micro games' controller and visuals prefabs are not written, so each test places a plain micro game under the
	/// paths the micro game list names: a 1 s intro, a play state that ends on its 5 s timer, and success and fail
	/// states.
	/// </summary>
	public class GameRunTests : GameTest
	{
		/// <summary>
		/// The micro games unlocked on a first launch (the first two comics of the free characters).
		/// </summary>
		internal static readonly string[] LaunchGames = { "BatGirlZipLine", "BurritoBucket", "CheetahAttack", "SchoolDance" };

		private const float FRAME = 0.05f;

		private static FlowManager Flow => SingletonComponent<FlowManager>.Instance;

		private readonly List<MicroGameContext> m_Prefabs = new List<MicroGameContext>();
		private readonly List<BaseGameEvent> m_Events = new List<BaseGameEvent>();
		private MicroGameSelector m_Selector;
		private FullScreenTransition m_Transition;
		private PlayerLivesVisual m_Hearts;
		private GameRunContext m_Run;
		private DebugDashboard m_Dashboard;

		public GameRunTests()
		{
			AddViewScenes("NativeMoviePlayer", "MainMenu");
			SceneContents["GameScene"] = scene =>
			{
				m_Run = BuildGameScene(m_OnDashboard);
				m_Dashboard = m_Run.GetComponentInChildren<DebugDashboard>(true);
			};
			Camera camera = new GameObject("Camera").AddComponent<Camera>();
			new GameObject("CameraManager").AddComponent<CameraManager>().Set("m_MainCamera", camera).Set("m_GUICamera", camera);
			foreach(string id in LaunchGames)
			{
				m_Prefabs.Add(PlaceMicroGame(id));
			}
			GameEventDispatcher.AddEventHandler<BaseGameEvent>(m_Events.Add);
			GameEventDispatcher.AddEventHandler<StarEvents>(m_Events.Add);
			GameEventDispatcher.AddEventHandler<MusicAudioEvent>(m_Events.Add);
			GameEventDispatcher.AddEventHandler<SFXAudioEvent>(m_Events.Add);
		}

		public override void Dispose()
		{
			GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(m_Events.Add);
			GameEventDispatcher.RemoveEventHandler<StarEvents>(m_Events.Add);
			GameEventDispatcher.RemoveEventHandler<MusicAudioEvent>(m_Events.Add);
			GameEventDispatcher.RemoveEventHandler<SFXAudioEvent>(m_Events.Add);
			base.Dispose();
		}

		[Fact]
		public void RunStartsAndHandsTheFirstMicroGameItsContext()
		{
			StartRun();

			MicroGameContext game = m_Run.CurrentMicroGame;
			Assert.Equal("MICROGAME_STATE", m_Run.CurrentState.StateId);
			// The first run plays the onboarding's forced game first.
			Assert.Equal("BatGirlZipLine", game.MicroGameID);
			Assert.Equal(0, game.Difficulty);
			Assert.Equal(1f, game.TransitionDurationModifier);
			Assert.Same(m_Selector.Random, game.Random);
			Assert.Same(Object.FindObjectOfType<TimerVisual>(), game.TimerVisual);
			Assert.Same(Object.FindObjectOfType<WinFailVisual>(), game.WinFailVisual);
			Assert.True(game.MicroGameVisual.gameObject.activeInHierarchy);
			Assert.Equal("BatGirlZipLineVisuals(Clone)", game.MicroGameVisual.name);
			Assert.Equal(3, m_Run.LivesLeft);
			// The game starts at its intro, under its instructions.
			Assert.Equal("INTRO_STATE", game.CurrentState.StateId);
			TextMesh instructions = Object.FindObjectOfType<LocalizedText>().GetComponent<TextMesh>();
			Assert.Equal("Aim!", instructions.text);
			RunFor(1.2f);
			Assert.Equal("PLAY_STATE", game.CurrentState.StateId);
			RunFor(0.5f);
			Assert.False(instructions.gameObject.activeSelf);

			// The play state's timer runs out: a game that succeeds on expiry is won, its success state plays, and the
			// run moves on to the transition, with the game handed back to the selector.
			RunFor(4.8f);
			Assert.True(m_Run.LastMicroGameSucceeded);
			Assert.Equal("SUCCESS_STATE", game.CurrentState.StateId);
			RunFor(1f);
			Assert.Equal("TRANSITION_STATE", m_Run.CurrentState.StateId);
			Assert.Equal(1, m_Run.StarsEarned);
			// The transition's payoff counts the star up.
			RunFor(1.5f);
			Assert.Equal("1", m_Transition.GetComponentInChildren<StarCounter>().GetComponentInChildren<TextMesh>().text);
		}

		[Fact]
		public void WinsAddStarsAndTheDifficultyMovesOnAfterItsSlotsThroughTheFasterStage()
		{
			StartRun();
			float firstSpeed = m_Run.CurrentMicroGame.TransitionDurationModifier;

			List<string> states = PlayUntilBegins("FASTER_STATE");
			states.AddRange(PlayUntilBegins("MICROGAME_STATE"));

			// Four wins at the first difficulty earn a star each; the fourth fills the difficulty's slots.
			Assert.Equal(4, m_Run.StarsEarned);
			Assert.Equal(1, m_Run.Progression.NumDifficultiesSucceeded);
			Assert.Equal(4, states.Count(state => state == "TRANSITION_STATE"));
			Assert.Contains(m_Events, e => e.Key == "IG_MUSIC_REGULAR_FASTER_SPEED_EVENT");
			// The fifth game runs at the next difficulty, and faster.
			Assert.Equal(1, m_Run.CurrentMicroGame.Difficulty);
			Assert.True(m_Run.CurrentMicroGame.TransitionDurationModifier < firstSpeed);

			// The next win earns the next difficulty's stars.
			PlayUntil(() => m_Run.Progression.NumGamesSucceeded == 5);
			Assert.Equal(2, m_Run.StarsEarnedInLastMicroGame);
			Assert.Equal(6, m_Run.StarsEarned);
		}

		[Fact]
		public void LossCostsALifeAndTheHeartsShowIt()
		{
			LoseEveryGame();
			StartRun();
			Assert.Equal(3, ActiveHearts());

			RunFor(6.5f);
			Assert.False(m_Run.LastMicroGameSucceeded);
			Assert.Equal("FAIL_STATE", m_Run.CurrentMicroGame.CurrentState.StateId);
			Assert.Equal(2, m_Run.LivesLeft);
			PlayUntilBegins("MICROGAME_STATE");

			Assert.Equal(2, ActiveHearts());
			Assert.Contains(m_Events, e => e.Key == "TRANSITION_HEART_LOST");
			Assert.Equal(0, m_Run.StarsEarned);
			Assert.Equal(0, m_Run.Progression.NumDifficultiesSucceeded);
		}

		[Fact]
		public void NoLivesLeftEndsTheRunSavesTheStarsAndGoesBackToTheMainMenu()
		{
			StartRun();
			SaveManager.Instance.Save("STARS_COUNT", 10);
			PlayUntil(() => m_Run.Progression.NumGamesSucceeded == 1);
			LoseEveryGame();

			List<string> states = PlayUntil(() => Flow.CurrentView?.Key == "MAIN_MENU");

			// The win, then three losses.
			Assert.Equal(new[] { "TRANSITION_STATE", "MICROGAME_STATE", "TRANSITION_STATE", "MICROGAME_STATE", "TRANSITION_STATE", "MICROGAME_STATE", "TRANSITION_STATE", "GAME_OVER_STATE" }, states);
			Assert.Equal(0, m_Run.LivesLeft);
			Assert.Equal(11, Singleton<ProgressionSaver>.Instance.StarsCount);
			Assert.Contains(m_Events, e => e is StarEvents);

			// A second run in the same session selects afresh from the selector the first one released.
			m_Selector.InitializeSelection(ComicBookDataManager.Instance.MicroGameProvider.GetUnlockedMicroGames());
			Assert.Equal(LaunchGames.Length, m_Selector.GetComponentsInChildren<MicroGameContext>(true).Length);
		}

		[Fact]
		public void PauseStopsTimeResumeRestartsItAndQuitEndsTheRun()
		{
			StartRun();
			MicroGameContext game = m_Run.CurrentMicroGame;
			RunFor(1f);
			// Losing focus leaves the game as it is; coming back to it opens the pause menu, which the back key closes.
			UnityHost.SendApplicationFocus(false);
			Assert.Equal(1f, Time.timeScale);
			UnityHost.SendApplicationFocus(true);
			Assert.Equal(0f, Time.timeScale);
			PressBack();
			Assert.Equal(1f, Time.timeScale);
			int pauses = TelemetrySharedData.m_NumberOfPauses;

			PressBack();
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(pauses + 1, TelemetrySharedData.m_NumberOfPauses);
			RunFor(10f);
			Assert.Equal("PLAY_STATE", game.CurrentState.StateId);

			PressBack();
			Assert.Equal(1f, Time.timeScale);
			RunFor(5.5f);
			Assert.Equal("SUCCESS_STATE", game.CurrentState.StateId);

			PressBack();
			Object.FindObjectOfType<PauseMenu>().OnQuitButtonFired();
			RunFor(1f);

			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("MAIN_MENU", Flow.CurrentView.Key);
			Assert.True(game == null, "the selector let go of the run's micro games");
			// Stars are kept only at game over.
			Assert.Equal(0, Singleton<ProgressionSaver>.Instance.StarsCount);
		}

		[Fact]
		public void ComicBookProgressCountsWinsAndAwardsAComicThatUnlocksItsMicroGame()
		{
			StartRun();
			PlayUntil(() => m_Run.Progression.NumGamesSucceeded == 3);
			ComicBookDataManager comicBooks = ComicBookDataManager.Instance;
			// Three wins are what the first comic takes.
			Assert.Equal(1f, comicBooks.CurrentProgressionRatio);
			Assert.Equal(1, comicBooks.NumberOfComicBooksToAward);
			string next = comicBooks.GetNextGameToUnlock(false);
			Assert.False(comicBooks.IsComicBookUnlocked(next));

			LoseEveryGame();
			PlayUntil(() => Flow.CurrentView?.Key == "MAIN_MENU");

			Assert.True(comicBooks.IsComicBookUnlocked(next));
			Assert.Equal(0, comicBooks.NumberOfComicBooksToAward);
			Assert.Contains(next, ComicBookUtility.GetNewlyUnlockedMicroGames());
			Assert.Contains(next, comicBooks.MicroGameProvider.GetUnlockedMicroGames().Select(data => data.MicroGameID));
		}

		[Fact]
		public void DebugDashboardsShowTheRunAndMicroGameConfiguration()
		{
			SubDashboard page = new GameObject("BatGirlMemoryDebugDashboard").AddComponent<BatGirlMemoryDebugDashboard>().Fill();
			StartRun(dashboard => page.transform.parent = dashboard.transform);
			Text pageText = page.GetComponentInChildren<Text>(true);

			string run = m_Dashboard.GetComponentsInChildren<Text>(true).First(text => text.text.StartsWith("GameSelectionConfig")).text;
			Assert.Contains("BagRandomSize: 8", run);
			Assert.Contains("BatGirlZipLine", run);

			PlayUntil(() => m_Run.CurrentMicroGame?.MicroGameID == "BurritoBucket" && m_Run.CurrentState.StateId == "MICROGAME_STATE");
			Assert.StartsWith("BurritoBucket", pageText.text);
			Assert.Contains("TimeToLearn", pageText.text);
		}

		[Fact]
		public void RunSaysSoWhenTheNextMicroGameHasNoVisuals()
		{
			foreach(string id in LaunchGames.Where(id => id != "BatGirlZipLine"))
			{
				UnityHost.PlaceResource(id + "Visuals", null);
			}
			StartRun();

			PlayUntilBegins("TRANSITION_STATE");
			RunFor(5f);

			Assert.Equal("TRANSITION_STATE", m_Run.CurrentState.StateId);
			Assert.Contains(Log, line => line.Contains("Resources does not contain the requested key"));
			Assert.Contains(Log, line => line.Contains("has no controller or visuals to play"));
		}

		[Fact]
		public void FirstBagStartsWithTheOnboardingGamesThenTheNewlyUnlockedOnesUpToTheirCap()
		{
			List<MicroGameData> games = AllMicroGames();
			MicroGameSaveDataHandler.NewlyUnlockedMicroGames = ";HeartAttack;SleepFlying;TidyBunny";

			List<string> bag = SelectBag(games);

			Assert.Equal(new[] { "BatGirlZipLine", "HeartAttack", "SleepFlying" }, bag.Take(3));
			Assert.DoesNotContain("TidyBunny", bag);
			Assert.Equal(new[] { "HeartAttack", "SleepFlying" }, m_Selector.SelectedNewlyUnlockedMicroGames.Select(data => data.MicroGameID));
			// The one over the cap waits for the next run, which forces nothing any more.
			Assert.Equal("TidyBunny", MicroGameSaveDataHandler.NewlyUnlockedMicroGames);
			Assert.Equal("TidyBunny", SelectBag(games)[0]);
		}

		[Fact]
		public void BagCapsEachMechanicKeepsIllegalPairsApartAndLimitsRepeatsFromThePreviousRun()
		{
			List<MicroGameData> games = AllMicroGames();
			MicroGameSaveDataHandler.IsFirstMicroGameSelection = false;
			string[] previous = { "BurritoBucket", "HeartAttack", "SleepFlying", "TidyBunny" };

			for(int i = 0; i < 20; i++)
			{
				MicroGameSaveDataHandler.PreviousRunGameSelection = string.Join(";", previous) + ";";
				List<string> bag = SelectBag(games);

				Assert.Equal(8, bag.Count);
				Assert.All(games.Where(data => bag.Contains(data.MicroGameID)).GroupBy(data => data.MechanicType), mechanic => Assert.True(mechanic.Count() <= 2, mechanic.Key + " over its cap"));
				Assert.False(bag.Contains("BurritoBucket") && bag.Contains("MakeASundae"), "an illegal pair in " + string.Join(",", bag));
				Assert.False(bag.Contains("RockPaperScissors") && bag.Contains("OpenLocker"), "an illegal pair in " + string.Join(",", bag));
				Assert.True(bag.Count(previous.Contains) <= 2, "more than two repeats in " + string.Join(",", bag));
			}
		}

		[Fact]
		public void MicroGamesOfNoMechanicAreNotCapped()
		{
			List<MicroGameData> games = new List<MicroGameData>();
			for(int i = 0; i < 4; i++)
			{
				MicroGameData data = ScriptableObject.CreateInstance<MicroGameData>();
				data.name = "NoMechanic" + i;
				data.ControllerPrefabPath = "Assets/Resources/MicroGames/NoMechanic" + i + ".prefab";
				m_Prefabs.Add(PlaceMicroGame(data.name));
				games.Add(data);
			}
			MicroGameSaveDataHandler.IsFirstMicroGameSelection = false;

			Assert.Equal(4, SelectBag(games).Count);
		}

		#region The scenes' part
		/// <summary>
		/// Every micro game of the list, its controller placed.
		/// </summary>
		private List<MicroGameData> AllMicroGames()
		{
			StartGame();
			// The main menu has the comic books' data up before Play: the launch comics are unlocked.
			List<MicroGameData> games = ComicBookDataManager.Instance.MicroGameProvider.MicroGameList.MicroGames;
			foreach(MicroGameData data in games.Where(data => !LaunchGames.Contains(data.MicroGameID)))
			{
				m_Prefabs.Add(PlaceMicroGame(data.MicroGameID));
			}
			return games;
		}

		/// <summary>
		/// Picks a bag from the given games as the main menu does on Play, releasing the selection before, and gives
		/// the bag's games in order.
		/// </summary>
		private List<string> SelectBag(List<MicroGameData> games)
		{
			if(m_Selector == null)
			{
				m_Selector = new GameObject("MicroGameSelector").AddComponent<MicroGameSelector>();
			}
			m_Selector.Release();
			m_Selector.InitializeSelection(games);
			return MicroGameSaveDataHandler.PreviousRunGameSelection.Split(';').Where(id => id.Length > 0).ToList();
		}

		/// <summary>
		/// Starts the game, opens the main menu and does its part of Play: the selector picks the run's bag, the
		/// transition covers the screen, and the flow's PLAY action opens the game scene with both.
		/// </summary>
		private void StartRun(System.Action<DebugDashboard> onDashboard = null)
		{
			m_OnDashboard = onDashboard;
			StartGame();
			Flow.TriggerAction("GO_TO_MAIN_MENU");
			UnityHost.Step(10);

			m_Selector = new GameObject("MicroGameSelector").AddComponent<MicroGameSelector>();
			Object.DontDestroyOnLoad(m_Selector.gameObject);
			m_Transition = BuildTransition(out m_Hearts);
			m_Selector.InitializeSelection(ComicBookDataManager.Instance.MicroGameProvider.GetUnlockedMicroGames());
			m_Transition.ShowMenuToGameTransition(0.5f, m_Selector.NextMicroGameData, m_Selector.IsNextMicroGameNewlySelected);
			RunFor(0.5f);

			Flow.TriggerAction("PLAY", new Dictionary<string, object>
			{
				{ "MICRO_GAME_SELECTOR", m_Selector },
				{ "FULL_SCREEN_TRANSITION", m_Transition },
			});
			PlayUntil(() => m_Run != null && m_Run.CurrentState != null && m_Run.CurrentState.StateId == "MICROGAME_STATE");
		}

		private System.Action<DebugDashboard> m_OnDashboard;

		/// <summary>
		/// Steps frames until the condition holds (at most two minutes of game time), and gives the run states met
		/// on the way, each time one began.
		/// </summary>
		private List<string> PlayUntil(System.Func<bool> condition)
		{
			List<string> states = new List<string>();
			State last = m_Run != null ? m_Run.CurrentState : null;
			for(int frame = 0; frame < 2400 && !condition(); frame++)
			{
				UnityHost.Step(FRAME);
				State current = m_Run != null ? m_Run.CurrentState : null;
				if(current != null && current != last)
				{
					states.Add(current.StateId);
				}
				last = current;
			}
			Assert.True(condition(), "the run never got there; states: " + string.Join(", ", states));
			return states;
		}

		/// <summary>
		/// Steps frames until the run begins the given state, and gives the states begun on the way.
		/// </summary>
		private List<string> PlayUntilBegins(string stateId)
		{
			bool begun = false;
			State last = m_Run.CurrentState;
			return PlayUntil(() =>
			{
				State current = m_Run.CurrentState;
				begun |= current != last && current != null && current.StateId == stateId;
				last = current;
				return begun;
			});
		}

		private static void RunFor(float seconds)
		{
			UnityHost.Step(Mathf.RoundToInt(seconds / FRAME), FRAME);
		}

		internal static void PressBack()
		{
			UnityHost.KeyDown(KeyCode.Escape);
			UnityHost.Step(FRAME);
			UnityHost.KeyUp(KeyCode.Escape);
			UnityHost.Step(FRAME);
		}

		private int ActiveHearts()
		{
			return m_Hearts.GetComponentsInChildren<LandanoSprite>(false).Length;
		}

		/// <summary>
		/// From now on the micro games are lost when their timer runs out, the one in play included.
		/// </summary>
		private void LoseEveryGame()
		{
			foreach(MicroGameContext game in m_Prefabs)
			{
				game.Set("m_SucceedOnTimerExpire", false);
			}
			if(m_Selector != null)
			{
				foreach(MicroGameContext game in m_Selector.GetComponentsInChildren<MicroGameContext>(true))
				{
					game.Set("m_SucceedOnTimerExpire", false);
				}
			}
		}

		/// <summary>
		/// Places a micro game's prefabs where its data names them: the controller, a context with a play, success and
		/// fail state, won when its play timer runs out; and its visuals.
		/// </summary>
		internal static MicroGameContext PlaceMicroGame(string id)
		{
			GameObject controller = new GameObject(id);
			controller.SetActive(false);
			Object.DontDestroyOnLoad(controller);
			List<State> states = new List<State>
			{
				controller.AddComponent<MicroGameIntroState>().Set("m_MicroGameStateId", "INTRO_STATE"),
				controller.AddComponent<MicroGamePlayState>().Set("m_MicroGameStateId", "PLAY_STATE"),
				controller.AddComponent<MicroGameSuccessState>().Set("m_MicroGameStateId", "SUCCESS_STATE"),
				controller.AddComponent<MicroGameFailState>().Set("m_MicroGameStateId", "FAIL_STATE"),
			};
			MicroGameContext context = controller.AddComponent<MicroGameContext>().Set("m_States", states).Set("m_SucceedOnTimerExpire", true);
			UnityHost.PlaceResource("MicroGames/" + id, controller);

			GameObject visuals = new GameObject(id + "Visuals");
			visuals.SetActive(false);
			Object.DontDestroyOnLoad(visuals);
			visuals.AddComponent<AssetVisual>();
			UnityHost.PlaceResource(id + "Visuals", visuals);
			return context;
		}

		/// <summary>
		/// The main menu's full-screen transition prefab, with three hearts.
		/// </summary>
		internal static FullScreenTransition BuildTransition(out PlayerLivesVisual hearts)
		{
			GameObject root = new GameObject("FullScreenTransition");
			root.SetActive(false);
			Object.DontDestroyOnLoad(root);

			GameObject heartsObject = new GameObject("Hearts");
			heartsObject.transform.parent = root.transform;
			hearts = heartsObject.AddComponent<PlayerLivesVisual>();
			LandanoSprite[] heartSprites = new LandanoSprite[3];
			for(int i = 0; i < heartSprites.Length; i++)
			{
				GameObject heart = new GameObject("Heart" + i);
				heart.transform.parent = heartsObject.transform;
				heartSprites[i] = heart.AddComponent<LandanoSprite>();
			}
			hearts.Set("m_Hearts", heartSprites).Fill();

			FullScreenTransition transition = root.AddComponent<FullScreenTransition>()
				.Set("m_TransitionGradients", new List<Texture> { new Texture { name = "Circle" } })
				.Set("m_PlayerLivesVisuals", hearts)
				.Fill();
			root.SetActive(true);
			return transition;
		}

		/// <summary>
		/// The game scene: its view, and the run's context with its states, progression and difficulty curve, timer,
		/// win/fail visual, hand hint, debug dashboard (handed to onDashboard before the scene wakes) and pause menu.
		/// </summary>
		internal static GameRunContext BuildGameScene(System.Action<DebugDashboard> onDashboard = null)
		{
			GameObject root = new GameObject("GameScene");
			root.SetActive(false);

			GameObject runObject = new GameObject("GameRunContext");
			runObject.transform.parent = root.transform;
			List<State> states = new List<State>
			{
				runObject.AddComponent<GameRunStartState>(),
				runObject.AddComponent<GameRunMicroGameState>().Fill(),
				runObject.AddComponent<GameRunTransitionState>(),
				runObject.AddComponent<GameRunFasterState>(),
				runObject.AddComponent<GameRunGameOverState>(),
			};
			DifficultyCurve curve = ScriptableObject.CreateInstance<DifficultyCurve>();
			// Linear: a difficulty index a difficulty passed, half the durations at the top.
			curve.m_Curve = new AnimationCurve { keys = new[] { new Keyframe(0f, 0f, 1f / 6f, 1f / 6f), new Keyframe(6f, 1f, 1f / 6f, 1f / 6f) } };
			curve.m_AnimationDurationModifierCurve = new AnimationCurve { keys = new[] { new Keyframe(0f, 1f, -0.5f, -0.5f), new Keyframe(1f, 0.5f, -0.5f, -0.5f) } };
			GameRunProgression progression = runObject.AddComponent<GameRunProgression>().Set("m_DifficultyCurve", curve);
			GameRunContext run = runObject.AddComponent<GameRunContext>().Set("m_States", states).Set("m_GameRunProgression", progression);
			GameObject timerObject = new GameObject("TimerVisual");
			timerObject.transform.parent = root.transform;
			TimerVisual timer = timerObject.AddComponent<TimerVisual>().Set("m_GameContext", run).Fill();
			run.Set("m_TimerVisual", timer).Fill();
			onDashboard?.Invoke(run.GetComponentInChildren<DebugDashboard>(true));

			root.AddComponent<GameSceneView>().Set("m_GameRunContext", run);
			root.SetActive(true);
			return run;
		}
		#endregion
	}
}
