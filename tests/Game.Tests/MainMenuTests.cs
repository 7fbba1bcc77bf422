using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Landano.CYLAVEL;
using Landano.CYLAVEL.AnouncementSystem;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.MainMenu;
using Landano.CYLAVEL.MicroGames;
using Landano.Telemetry.Amplitude;
using TelraTia.StoreFront.Configurations;
using TelraTia.UnityIAP;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The main menu as the flow opens it: the start's intro view hands on to the main menu, whose scene the test builds
	/// (MainMenuScene). The cameras are orthographic with half a screen height of 540, so a touch's world point is its
	/// screen position less the screen's centre (960, 540) plus the camera's position.
	/// </summary>
	public class MainMenuTests : GameTest
	{
		private const float FRAME = 0.05f;
		private const float CENTRE_X = 960f;
		private const float CENTRE_Y = 540f;

		private static FlowManager Flow => SingletonComponent<FlowManager>.Instance;

		private readonly Camera m_MainCamera;
		private readonly Camera m_GUICamera;
		private readonly List<string> m_StatesBegun = new List<string>();
		private readonly List<BaseGameEvent> m_Events = new List<BaseGameEvent>();
		private readonly List<System.Action> m_StopListening = new List<System.Action>();
		private MainMenuScene m_Scene;
		private FullScreenTransition m_TransitionPrefab;
		private MicroGameSelector m_SelectorPrefab;
		private ParametersView m_GameScene;

		public MainMenuTests()
		{
			FreshStatics(typeof(Singleton<CharacterPackManager>));
			FreshStatics(typeof(CharacterUnlockingController));
			FreshStatics(typeof(CostumeUILayout));
			typeof(MainMenuChartboostsState).GetField("m_IsNewLaunch", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
			typeof(MainMenuOnboardingState).GetField("m_IsFromLaunch", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
			AddViewScenes("NativeMoviePlayer");
			SceneContents["GameScene"] = scene => m_GameScene = new GameObject("GameScene").AddComponent<ParametersView>();
			SceneContents["MainMenu"] = scene => BuildMainMenu();
			CreateCameras();
			m_MainCamera = CameraManager.Instance.MainCamera;
			m_GUICamera = CameraManager.Instance.GUICamera;
			m_MainCamera.gameObject.AddComponent<CameraZoomController>();
			m_MainCamera.gameObject.AddComponent<CameraShakeController>();
			Listen<BaseGameEvent>();
			Listen<MusicAudioEvent>();
			Listen<VOAudioEvent>();
			Listen<SFXAudioEvent>();
			Listen<AnouncementEvent>();
			Listen<AnouncementSequenceEvent>();
			Listen<AnouncementLinePlayedEvent>();
		}

		/// <summary>
		/// No flow of the menu may end in an exception. What was bought is forgotten, as a new install would have it.
		/// </summary>
		public override void Dispose()
		{
			m_StopListening.ForEach(stop => stop());
			string error = Log.FirstOrDefault(line => line.Contains("Exception"));
			FreshStatics(typeof(FakeStore));
			FreshStatics(typeof(Store));
			FreshStatics(typeof(Singleton<CharacterPackManager>));
			base.Dispose();
			Assert.Null(error);
		}

		[Fact]
		public void ViewOpensIntoTheInteractiveStateOnceOnboardedWithNothingToDropOrAfford()
		{
			OpenMainMenu(onboarded: true);

			Assert.Equal(new[] { "MAINMENU_CHARTBOOSTS_STATE", "MAINMENU_RATE_THIS_APP_STATE", "MAINMENU_ADVERTISEMENTS_STATE", "MAINMENU_ONBOARDING_STATE", "MAINMENU_CRATE_DROP_STATE", "MAINMENU_CRATE_STATE", "MAINMENU_INTERACTIVE_STATE" }, m_StatesBegun);
			Assert.Contains("MAIN_MENU_MUSIC", Keys<MusicAudioEvent>());
			Assert.Contains("VO_LAUNCH_REMINDER", Keys<VOAudioEvent>());
			Assert.False(m_Scene.Context.UIHidden);
			Assert.True(m_Scene.PlayButton.m_IsEnabled);
			// Each character stands on its anchor: its spot in the room once bought, else its crate.
			foreach(CharacterRoomController room in m_Scene.Rooms)
			{
				string anchor = Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(room.Character) ? "BodyAnchor" : "LockedBodyAnchor";
				Assert.Equal(room.transform.Find(anchor).position, room.GetComponentInChildren<CharacterAnimation>(true).transform.position);
			}
		}

		[Fact]
		public void FirstRunOpensIntoTheOnboardingAnnouncementWhichPlayEnds()
		{
			OpenMainMenu(onboarded: false);

			Assert.Equal("MAINMENU_ONBOARDING_STATE", m_StatesBegun.Last());
			Assert.Equal(new[] { "GameStart" }, Keys<AnouncementSequenceEvent>());
			// The locked character and every crate are hidden, and the TV is off.
			Assert.False(Character(eCharacterName.BUMBLEBEE).transform.parent.gameObject.activeSelf);
			Assert.True(Character(eCharacterName.BAT_GIRL).transform.parent.gameObject.activeSelf);
			Assert.All(m_Scene.Rooms, room => Assert.False(room.CrateButton.transform.parent.gameObject.activeSelf));
			Assert.False(m_Scene.PlayButton.m_IsEnabled);
			Assert.Equal("Hi! Welcome to the clubhouse!", m_Scene.Anouncer.Get<TextMesh>("m_TextMesh").text);

			RunFor(6f);
			Assert.Equal(new[] { "VO_BG_START01", "VO_BG_START02", "VO_BG_START4_ALT" }, Keys<AnouncementLinePlayedEvent>());
			// The last line waits for Play, which the TV turns on for.
			RunFor(5f);
			Assert.Equal(3, Keys<AnouncementLinePlayedEvent>().Count);
			Assert.True(m_Scene.PlayButton.m_IsEnabled);
			Assert.False(CYLAVELSaveDataHandler.HasSeenStartGameAnnouncement);

			TapGUI(new Vector3(0f, -400f, 0f));
			Assert.True(CYLAVELSaveDataHandler.HasSeenStartGameAnnouncement);
			Assert.Equal("MAINMENU_LEAVING_STATE", m_Scene.Context.CurrentState.StateId);
		}

		[Fact]
		public void AQueuedCrateDropsInItsRoomThenTheAffordableOneIsPointedOut()
		{
			OpenMainMenu(onboarded: true, stars: 12, saves: save =>
			{
				save.Save("WONDER_WOMAN_NumUpgradesRevealed", 1);
				save.Save("WONDER_WOMAN_HasCratesToDrop", true);
			});
			CharacterRoomController room = m_Scene.Room(eCharacterName.WONDER_WOMAN);

			Assert.Equal("MAINMENU_CRATE_DROP_STATE", m_StatesBegun.Last());
			Assert.False(RoomUpgradeLevels.HasCrateToDrop(eCharacterName.WONDER_WOMAN));
			// The background's slice has its texture from the menu's bundle, and mirrored strips above and below it while
			// the camera zooms.
			Transform slices = m_Scene.Root.transform.Find("BackgroundSlices");
			Assert.Equal(3, slices.childCount);
			Assert.All(slices.GetComponentsInChildren<MeshRenderer>(), slice => Assert.NotNull(slice.sharedMaterial.mainTexture));
			Assert.True(m_Scene.Context.UIHidden);
			// The camera scrolls and zooms to the crate, which drops there.
			RunFor(0.5f);
			Assert.Equal(-1000f, m_Scene.Scroller.ScrollingAnchors.First().parent.localPosition.x, 1);
			Assert.True(room.CrateButton.transform.parent.gameObject.activeSelf);
			Assert.Equal(CrateVisual.eCrateVisualState.DROPPING_CRATE, room.GetComponentInChildren<CrateVisual>().CurrentCrateState);
			RunFor(1.5f);

			Assert.Equal(new[] { "MAINMENU_CRATE_DROP_STATE", "MAINMENU_CRATE_STATE", "MAINMENU_INTERACTIVE_STATE" }, m_StatesBegun.Skip(4));
			Assert.Equal(1, slices.childCount);
			Assert.Equal(CrateVisual.eCrateVisualState.IDLE_PURCHASEABLE, room.GetComponentInChildren<CrateVisual>().CurrentCrateState);
			Assert.Contains("NewCrateAvailable", Keys<AnouncementEvent>());
		}

		[Fact]
		public void TheFirstAffordableCrateIsTheOnlyThingToTapAndItsCostumeIsPutOn()
		{
			OpenMainMenu(onboarded: true, stars: 5);
			CharacterRoomController room = m_Scene.Room(eCharacterName.BAT_GIRL);
			RunFor(1f);

			// The camera is on Bat Girl's crate; only the crate takes a touch.
			Assert.Equal("MAINMENU_CRATE_STATE", m_Scene.Context.CurrentState.StateId);
			Assert.Contains("NewCrateAvailable", Keys<AnouncementEvent>());
			bool collectionTapped = false;
			m_Scene.CollectionButton.ButtonFiredResponse += () => collectionTapped = true;
			TapGUI(new Vector3(700f, -400f, 0f));
			Assert.False(collectionTapped);
			// The tap ends the crate's announcement, once.
			int announcementsDone = 0;
			System.Action onDone = m_Scene.Anouncer.OnSequenceDone;
			m_Scene.Anouncer.OnSequenceDone = () => { announcementsDone++; onDone(); };
			TapWorld(room.CratePosition);

			// The stars fly to the crate, which opens on the costume: it is spent for, saved and put on.
			Assert.Equal("MAINMENU_INTERACTIVE_STATE", m_Scene.Context.CurrentState.StateId);
			Assert.True(CYLAVELSaveDataHandler.HasOpenedFirstCrate);
			RunFor(3f);
			Assert.Equal(0, Singleton<ProgressionSaver>.Instance.StarsCount);
			Assert.Equal(1, SaveManager.Instance.Load("BAT_GIRL_NumUpgradesRevealed", 0));
			Assert.True(RoomUpgradeLevels.HasCrateToDrop(eCharacterName.BAT_GIRL));
			Assert.Equal("Idle_Casual", SaveManager.Instance.Load("BAT_GIRL_LastAnim", string.Empty));
			Assert.Equal(new[] { "VO_BG_FIRST_OUTFIT" }, Keys<AnouncementLinePlayedEvent>().Where(key => key.Contains("OUTFIT")));
			Assert.Equal(1, announcementsDone);

			// The first outfit's announcement waits for the player to choose it in the costume panel.
			CostumeUILayout costumes = room.GetComponentInChildren<CostumeUILayout>();
			UIButton firstOutfit = costumes.GetFirstOutfitButton();
			Assert.True(m_Scene.Context.UIHidden);
			TapWorld(firstOutfit.transform.position);
			RunFor(1.5f);
			Assert.False(m_Scene.Context.UIHidden);
		}

		[Fact]
		public void PlayRunsTheTransitionIntoTheGameSceneWithTheSelectorAndTheTransition()
		{
			foreach(string id in GameRunTests.LaunchGames)
			{
				GameRunTests.PlaceMicroGame(id);
			}
			OpenMainMenu(onboarded: true);
			// An announcement with no sequence leaves the touches as they were.
			GameEventDispatcher.DispatchEvent(new AnouncementEvent { Key = "NoSuchAnouncement", DisableOtherTouches = true });

			TapGUI(new Vector3(0f, -400f, 0f));
			Assert.Equal("MAINMENU_LEAVING_STATE", m_Scene.Context.CurrentState.StateId);
			Assert.False(SingletonComponent<TouchManager>.Instance.IsHandlingTouches);
			RunFor(3f);

			Assert.Contains("STOP_MUSIC_EVENT", Keys<MusicAudioEvent>());
			Assert.Equal("GAME_SCENE", Flow.CurrentView.Key);
			MicroGameSelector selector = (MicroGameSelector)m_GameScene.Parameters["MICRO_GAME_SELECTOR"];
			FullScreenTransition transition = (FullScreenTransition)m_GameScene.Parameters["FULL_SCREEN_TRANSITION"];
			// The selector picked the run's bag from the unlocked micro games, and the transition shows its loading text.
			Assert.Contains(selector.NextMicroGameData.MicroGameID, GameRunTests.LaunchGames);
			Assert.Contains(transition.GetComponentsInChildren<LocalizedText>(true), text => text.GetComponent<TextMesh>().text == "Loading...");
			Assert.Null(selector.transform.parent);
			Assert.True(SingletonComponent<TouchManager>.Instance.IsHandlingTouches);
		}

		[Fact]
		public void BackKeyPausesARunStartedFromPlayAndThePauseMenuResumesIt()
		{
			foreach(string id in GameRunTests.LaunchGames)
			{
				GameRunTests.PlaceMicroGame(id);
			}
			GameRunContext run = null;
			SceneContents["GameScene"] = scene => run = GameRunTests.BuildGameScene();
			OpenMainMenu(onboarded: true);

			TapGUI(new Vector3(0f, -400f, 0f));
			RunFor(5f);
			Assert.Equal("MICROGAME_STATE", run.CurrentState.StateId);

			GameRunTests.PressBack();
			Assert.Equal(0f, Time.timeScale);
			GameRunTests.PressBack();
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void TappingAnAffordableCrateSpendsItsStarsAndRevealsTheNextRoomUpgrade()
		{
			OpenMainMenu(onboarded: true, stars: 12, saves: save =>
			{
				save.Save("BAT_GIRL_NumUpgradesRevealed", 1);
				save.Save("WONDER_WOMAN_NumUpgradesRevealed", 3);
			});
			CharacterRoomController room = m_Scene.Room(eCharacterName.BAT_GIRL);
			// The sticker Wonder Woman's crates revealed before stands on the stage.
			Assert.Equal(new[] { "WW01" }, m_Scene.Stickers.GetComponentsInChildren<Sticker>().Select(sticker => sticker.StickerID));
			Renderer upgrade = room.transform.Find("RoomUpgrade1").GetComponentInChildren<Renderer>(true);
			Material material = upgrade.sharedMaterial;
			Assert.False(upgrade.gameObject.activeSelf);
			// The crate is pointed out, and takes a tap once the announcement has let the menu's interface back.
			RunFor(3.5f);
			Assert.Equal("MAINMENU_INTERACTIVE_STATE", m_Scene.Context.CurrentState.StateId);

			TapWorld(room.CratePosition);
			RunFor(4f);

			Assert.Equal(2, Singleton<ProgressionSaver>.Instance.StarsCount);
			Assert.Equal(2, SaveManager.Instance.Load("BAT_GIRL_NumUpgradesRevealed", 0));
			Assert.True(upgrade.gameObject.activeSelf);
			Assert.Same(material, upgrade.sharedMaterial);
			Assert.Equal(new[] { "STARS_TO_CRATE", "CRATE_OPEN" }, Keys<SFXAudioEvent>().Where(key => key.Contains("CRATE")));
			Assert.True(SingletonComponent<TouchManager>.Instance.IsHandlingTouches);
		}

		[Fact]
		public void ARevealedStickerIsPlacedOnTheStageByTheFingerAndItsAnnouncementEndsOnRelease()
		{
			OpenMainMenu(onboarded: true, stars: 15, saves: save => save.Save("BAT_GIRL_NumUpgradesRevealed", 2));
			Sticker sticker = m_Scene.Stickers.GetComponentsInChildren<Sticker>(true).First(s => s.StickerID == "BG01");
			Renderer asset = sticker.MainAssetTransform.GetComponentInChildren<Renderer>(true);
			Material material = asset.sharedMaterial;
			Assert.False(sticker.gameObject.activeSelf);
			RunFor(3.5f);
			TapWorld(m_Scene.Room(eCharacterName.BAT_GIRL).CratePosition);
			RunFor(4f);
			Assert.True(sticker.gameObject.activeSelf);
			Assert.Same(material, asset.sharedMaterial);
			Assert.Contains("VO_BG_FIRST_STICKER01", Keys<AnouncementLinePlayedEvent>());
			Assert.True(m_Scene.Context.UIHidden);

			// Dragged below the stage, the sticker's asset stays on it; dragged to the screen's edge, the menu scrolls.
			Drag(sticker.transform.position, new Vector3(300f, -700f, 0f));
			Assert.Equal(300f, sticker.transform.position.x, 1);
			Assert.Equal(-700f, sticker.transform.position.y, 1);
			Assert.Equal(-150f, sticker.MainAssetTransform.position.y, 1);
			Drag(new Vector3(300f, -700f, 0f), new Vector3(900f, -300f, 0f), begin: false);
			float scrolled = m_Scene.Scroller.ScrollingAnchors.First().parent.localPosition.x;
			Assert.True(scrolled < 0f, "the menu scrolled to " + scrolled);
			Feed(TouchPhase.Ended, new Vector3(900f, -300f, 0f) - m_MainCamera.transform.position);

			// Released, it drops on the stage where its asset stands, and the announcement ends.
			Assert.True(sticker.MainAssetTransform.localPosition.y > sticker.transform.localPosition.y);
			RunFor(1f);
			Assert.Equal(sticker.transform.localPosition, sticker.MainAssetTransform.localPosition);
			Assert.False(m_Scene.Context.UIHidden);
		}

		[Fact]
		public void AComicWonInARunIsRevealedInTheCollectionWithItsMicroGameUnlocked()
		{
			OpenMainMenu(onboarded: true);
			// What the run's end does: the comic it won is unlocked and awarded to the main menu.
			string comic = ComicBookDataManager.Instance.GetNextGameToUnlock(false);
			ComicBookDataManager.Instance.UnlockComicBook(comic);
			ReturnFromARun(new Dictionary<string, object> { { "AWARDING_COMIC_BOOK", comic } });

			Assert.Equal(new[] { "MAINMENU_COMIC_BOOK_REVEAL_STATE" }, m_StatesBegun);
			Assert.Equal(2000f, m_GUICamera.transform.position.y);
			Assert.Contains("NEW_COMIC_AUDIO_EVENT", Keys<MusicAudioEvent>());
			// The comic shakes until opened.
			TapGUI(new Vector3(0f, 2000f, 0f));
			Assert.Contains("FirstComicWon", Keys<AnouncementEvent>());
			RunFor(2.5f);

			Assert.Equal("MAINMENU_COLLECTION_SCREEN_STATE", m_StatesBegun.Last());
			Assert.True(ComicBookDataManager.Instance.IsComicBookUnlocked(comic));
			Assert.Contains(comic, ComicBookDataManager.Instance.MicroGameProvider.GetUnlockedMicroGames().Select(game => game.MicroGameID));
			CollectionCharacterPanel panel = m_Scene.Panels.First(p => p.AssignedCharacterName == ComicBookDataManager.Instance.GetCharacterForMiniGame(comic));
			Assert.True(panel.GetComic(ComicBookDataManager.Instance.GetIndexForComicBook(comic)).gameObject.activeSelf);
		}

		[Fact]
		public void TheLastComicOfTheCharactersOwnedEndsItsRevealOnTheHostPointingToTheOthers()
		{
			OpenMainMenu(onboarded: true);
			foreach(string comic in new[] { "BatGirlWalkOnRoof", "StepsUp", "WonderWomanLassoSwing", "MakeASundae" })
			{
				ComicBookDataManager.Instance.UnlockComicBook(comic);
			}
			ReturnFromARun(new Dictionary<string, object> { { "AWARDING_COMIC_BOOK", "MakeASundae" } });
			TapGUI(new Vector3(0f, 2000f, 0f));
			RunFor(2.5f);

			// The collection is back only once the host has said it.
			Assert.Equal(new[] { "FirstComicWon", "OutOfComicBooksToUnlock" }, Keys<AnouncementEvent>());
			Assert.Equal("MAINMENU_COMIC_BOOK_REVEAL_STATE", m_Scene.Context.CurrentState.StateId);
			RunFor(3.5f);
			Assert.Equal("MAINMENU_COLLECTION_SCREEN_STATE", m_Scene.Context.CurrentState.StateId);
		}

		[Fact]
		public void AComicOfACharacterNotBoughtIsOfferedAndClosedWithoutUnlocking()
		{
			OpenMainMenu(onboarded: true);
			ComicBookDataManager.Instance.UnlockComicBook("BeeAssembly", isUpsell: true);
			ReturnFromARun(new Dictionary<string, object> { { "AWARDING_COMIC_BOOK", "BeeAssembly" } });
			UIButton storeButton = m_Scene.ComicReveal.transform.parent.Find("UpsellStoreButton").GetComponent<UIButton>();

			Assert.True(storeButton.gameObject.activeSelf);
			Assert.Contains("ComicBookUpsell_BUMBLEBEE", Keys<AnouncementEvent>());
			// Pressing the offer presses the character's store button.
			Transform picture = m_Scene.Panels.First(panel => panel.AssignedCharacterName == eCharacterName.BUMBLEBEE).StoreButton.transform.Find("Picture");
			Feed(TouchPhase.Began, new Vector3(0f, -300f, 0f));
			Assert.Equal(new Vector3(0.9f, 0.9f, 1f), picture.localScale);
			Feed(TouchPhase.Moved, new Vector3(0f, 300f, 0f));
			Feed(TouchPhase.Ended, new Vector3(0f, 300f, 0f));
			Assert.Equal(Vector3.one, picture.localScale);
			TapGUI(new Vector3(700f, 2400f, 0f));
			RunFor(2.5f);

			Assert.False(storeButton.gameObject.activeSelf);
			Assert.Equal("MAINMENU_COLLECTION_SCREEN_STATE", m_StatesBegun.Last());
			Assert.False(ComicBookDataManager.Instance.IsComicBookUnlocked("BeeAssembly"));
		}

		[Fact]
		public void TheCollectionScreenOpensOnItsCharactersInOrderAndClosesBackToTheMenu()
		{
			OpenMainMenu(onboarded: true);
			RunFor(1f);

			// The collection's button counts the comics owned (the free characters' first two each) of all.
			Assert.Equal(new[] { "4", "24" }, m_Scene.CollectionButton.GetComponentsInChildren<BoundedText>().Select(text => text.CurrentText));
			TapGUI(new Vector3(700f, -400f, 0f));
			Assert.Equal("MAINMENU_COLLECTION_SCREEN_STATE", m_Scene.Context.CurrentState.StateId);
			RunFor(1f);
			Assert.Equal(2000f, m_GUICamera.transform.position.y, 1);
			Assert.Equal(2000f, m_MainCamera.transform.position.y, 1);
			// The TV is off, and Play with it.
			Assert.False(m_Scene.PlayButton.m_IsEnabled);
			// The free characters first, by name, then the others; only those are sold.
			Assert.Equal(new[] { eCharacterName.BAT_GIRL, eCharacterName.WONDER_WOMAN, eCharacterName.BUMBLEBEE },
				m_Scene.CollectionScroller.ScrollingAnchors.Select(anchor => anchor.GetComponent<CollectionCharacterPanel>().AssignedCharacterName));
			Assert.Equal(new[] { 0f, -600f, -1200f }, m_Scene.CollectionScroller.ScrollingAnchors.Select(anchor => anchor.localPosition.y));
			Assert.Equal(new[] { eCharacterName.BUMBLEBEE }, m_Scene.Panels.Where(panel => panel.StoreButton.gameObject.activeSelf).Select(panel => panel.AssignedCharacterName));

			TapGUI(new Vector3(-800f, 2400f, 0f));
			RunFor(1.5f);
			Assert.Equal(0f, m_GUICamera.transform.position.y, 1);
			Assert.Equal(new[] { "MAINMENU_CRATE_DROP_STATE", "MAINMENU_CRATE_STATE", "MAINMENU_INTERACTIVE_STATE" }, m_StatesBegun.Skip(m_StatesBegun.Count - 3));
			Assert.Contains(Amplitude.Instance.Sent, sent => sent.StartsWith("logEvent(CloseCollectionScreen, {entryPoint=mainMenu"));
			Assert.True(m_Scene.PlayButton.m_IsEnabled);
		}

		[Fact]
		public void ACharacterBoughtInTheStoreIsRevealedItsCrateDroppedAndWelcomedWithItsFreeComics()
		{
			// A new session on a new install: nothing paid, the store not started.
			FreshStatics(typeof(FakeStore));
			FreshStatics(typeof(Store));
			typeof(StoreFrontConfiguration).GetMethod("OnApplicationLaunch", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			UnityHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			AddViewScenes("Store", "PostPurchaseMessageBox");
			CYLAVELStorePackController pack = null;
			System.Action<UnityEngine.SceneManagement.Scene> store = SceneContents["Store"];
			SceneContents["Store"] = scene =>
			{
				store(scene);
				pack = new GameObject("BumblebeePack").AddComponent<CYLAVELStorePackController>().Set("m_ProductID", "com.studio.game.bumblebee");
			};
			OpenMainMenu(onboarded: true);
			RunFor(1f);

			// The buy button in Bumblebee's room opens the store, whose answer to the purchase is paid: the store closes on
			// the character's reveal.
			Drag(new Vector3(500f, 0f, 0f), new Vector3(-500f, 0f, 0f));
			Drag(new Vector3(500f, 0f, 0f), new Vector3(-500f, 0f, 0f));
			Feed(TouchPhase.Ended, new Vector3(-500f, 0f, 0f));
			RunFor(1f);
			TapWorld(m_Scene.Room(eCharacterName.BUMBLEBEE).transform.position + new Vector3(0f, -200f, 0f));
			RunFor(1f);
			Assert.Equal("STORE", Flow.CurrentView.Key);
			Assert.Equal("_BUMBLEBEE", TelemetrySharedData.m_StoreEntryPointDetail);
			FakeStore.Pay("com.studio.game.bumblebee");
			pack.Purchase();
			UnityHost.Step(5);
			Assert.True(Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(eCharacterName.BUMBLEBEE));
			Flow.TriggerAction("CLOSE");
			RunFor(1f);
			Assert.Equal("POST_PURCHASE_MESSAGE_BOX", Flow.CurrentView.Key);
			Assert.False(m_Scene.BuyBadges[eCharacterName.BUMBLEBEE].activeSelf);
			Assert.Equal("MAINMENU_COMIC_CHARACTER_REVEAL_STATE", m_Scene.Context.CurrentState.StateId);
			Assert.True(m_Scene.Room(eCharacterName.BUMBLEBEE).transform.Find("BodyAnchor").gameObject.activeSelf);

			// Once the message is closed, the character's crate drops, and the host welcomes the character.
			Flow.TriggerAction("CLOSE");
			RunFor(6f);
			Assert.Contains("MAINMENU_CRATE_DROP_STATE", m_StatesBegun.Skip(7));
			Assert.False(RoomUpgradeLevels.HasCrateToDrop(eCharacterName.BUMBLEBEE));
			Assert.Equal("MAINMENU_BATGIRLANOUNCEMENT_STATE", m_Scene.Context.CurrentState.StateId);
			Assert.Contains("CharacterUnlocked_BUMBLEBEE", Keys<AnouncementEvent>());
			RunFor(3.5f);
			Assert.Equal("MAINMENU_INTERACTIVE_STATE", m_Scene.Context.CurrentState.StateId);
			Assert.True(SingletonComponent<TouchManager>.Instance.IsHandlingTouches);
			Assert.Empty(Singleton<CharacterPackManager>.Instance.NewlyUnlockedCharacters);

			// The character came with its free comics, so the comic bar still counts toward the next one.
			ComicBookDataManager comics = SingletonComponent<ComicBookDataManager>.Instance;
			Assert.Equal(2, comics.GetUnlockedComicBookCountForCharacter(eCharacterName.BUMBLEBEE));
			Assert.True(comics.CurrentProgressionRatio < 1f);
		}

		[Fact]
		public void BackFromTheFirstRunTheHostTellsOfTheCratesOnceAndTheMenuGoesOn()
		{
			OpenMainMenu(onboarded: true);
			ReturnFromARun();

			Assert.Equal("MAINMENU_INTERACTIVE_STATE", m_Scene.Context.CurrentState.StateId);
			Assert.Equal(new[] { "FinishedGame" }, Keys<AnouncementEvent>());
			Assert.True(m_Scene.Context.UIHidden);
			Assert.False(m_Scene.BuyBadges[eCharacterName.BUMBLEBEE].activeSelf);
			RunFor(4.5f);

			// The line played, the outro gave the interface and the badges back, and the state began again without it.
			Assert.Equal(new[] { "VO_BG_FINISHED_GAME" }, Keys<AnouncementLinePlayedEvent>());
			Assert.False(m_Scene.Context.UIHidden);
			Assert.Equal(2, m_StatesBegun.Count(state => state == "MAINMENU_INTERACTIVE_STATE"));
			Assert.Single(Keys<AnouncementEvent>());
			Assert.True(m_Scene.BuyBadges[eCharacterName.BUMBLEBEE].activeSelf);
			Assert.Equal(Vector3.one, m_Scene.BuyBadges[eCharacterName.BUMBLEBEE].transform.localScale);
		}

		[Fact]
		public void BuyBadgesShowOnTheCharactersNotBoughtOnceOnboarded()
		{
			OpenMainMenu(onboarded: false);
			Assert.All(m_Scene.BuyBadges.Values, badge => Assert.False(badge.activeSelf));

			CYLAVELSaveDataHandler.HasSeenStartGameAnnouncement = true;
			ReturnFromARun();
			RunFor(4.5f);

			Assert.Equal(new[] { eCharacterName.BUMBLEBEE }, m_Scene.BuyBadges.Where(badge => badge.Value.activeSelf).Select(badge => badge.Key));
		}

		[Fact]
		public void TheTVAlternatesPlayWithANewComicsIconAndHoldsPlayWhilePressed()
		{
			OpenMainMenu(onboarded: true, saves: save => ComicBookDataManager.Instance.UnlockComicBook("BatGirlWalkOnRoof"));
			Transform comicIcon = m_Scene.TV.transform.Find("m_NewComicAnchor");
			Transform playIcon = m_Scene.TV.transform.Find("m_PlayIconAnchor");
			Assert.Equal(Vector3.one, comicIcon.localScale);
			Assert.Equal(Vector3.zero, playIcon.localScale);

			RunFor(5f);
			Assert.Equal(Vector3.one, playIcon.localScale);
			Assert.Equal(Vector3.zero, comicIcon.localScale);
			RunFor(5.5f);
			Assert.Equal(Vector3.one, comicIcon.localScale);

			// Pressed, Play shows and stays until released.
			Feed(TouchPhase.Began, new Vector3(0f, -400f, 0f));
			Assert.Equal(Vector3.one, playIcon.localScale);
			RunFor(6f);
			Assert.Equal(Vector3.one, playIcon.localScale);
			Assert.Equal(Vector3.zero, comicIcon.localScale);
		}

		[Fact]
		public void LeftAloneTheMenuScrollsBackToItsCentreAndTheEdgeHintPointsThereMeanwhile()
		{
			OpenMainMenu(onboarded: true);
			RunFor(1f);
			Transform rooms = m_Scene.Scroller.ScrollingAnchors.First().parent;
			Transform hint = m_Scene.Root.transform.Find("CallForAction/m_CallForActionParent");
			Transform leftArrow = m_Scene.Root.transform.Find("CallForAction/m_LeftAnchor");

			Drag(new Vector3(500f, 0f, 0f), new Vector3(-500f, 0f, 0f));
			Drag(new Vector3(500f, 0f, 0f), new Vector3(-500f, 0f, 0f));
			Feed(TouchPhase.Ended, new Vector3(-500f, 0f, 0f));
			RunFor(1f);
			Assert.Equal(-2000f, rooms.localPosition.x, 1);
			Assert.True(hint.gameObject.activeSelf);
			Assert.True(leftArrow.gameObject.activeSelf);

			RunFor(15f);
			Assert.Contains("ON_SCROLLER_RECENTER", Keys<BaseGameEvent>());
			Assert.Equal(0f, rooms.localPosition.x, 1);
			Assert.False(hint.gameObject.activeSelf);
		}

		[Fact]
		public void TheCharactersCostumePanelPutsOnAnOwnedCostumeAndSaysSoOfALockedOne()
		{
			OpenMainMenu(onboarded: true, saves: save =>
			{
				save.Save("BAT_GIRL_NumUpgradesRevealed", 1);
				save.Save("BAT_GIRL_LastAnim", "Idle_Casual");
			});
			RunFor(1f);

			TapWorld(new Vector3(0f, 200f, 0f));
			RunFor(1f);
			TapWorld(new Vector3(0f, 400f, 0f));
			Assert.Equal("Idle_Casual", SaveManager.Instance.Load("BAT_GIRL_LastAnim", string.Empty));
			RunFor(0.5f);
			Assert.Equal("Idle_Costume", SaveManager.Instance.Load("BAT_GIRL_LastAnim", string.Empty));
			Assert.Contains("OUTFIT_CHANGED", Keys<SFXAudioEvent>());

			TapWorld(new Vector3(150f, 400f, 0f));
			Assert.Contains("ON_LOCKED_COSTUME_TAPPED", Keys<VOAudioEvent>());
			Assert.Equal("Idle_Costume", SaveManager.Instance.Load("BAT_GIRL_LastAnim", string.Empty));
		}

		[Fact]
		public void TheThirdReturnFromARunAsksForARatingWhichOpensTheStorePage()
		{
			SceneContents["Dialog"] = scene => new GameObject("Dialog").AddComponent<TelraTia.BelnoTra.Views.Dialogs.DialogView>();
			OpenMainMenu(onboarded: true);
			ReturnFromARun();
			ReturnFromARun();
			Assert.Equal("MAIN_MENU", Flow.CurrentView.Key);

			ReturnFromARun();
			Assert.Equal("DIALOG", Flow.CurrentView.Key);
			Object.FindObjectOfType<TelraTia.BelnoTra.Views.Dialogs.DialogView>().OnConfirmButtonPressed();
			Assert.Contains("Application.OpenURL: market://details?id=" + Application.identifier, Log);
		}

		#region The scenes' part
		/// <summary>
		/// Drags a finger over the main camera's view from one world point to another, the finger laid down first unless
		/// it already is.
		/// </summary>
		private void Drag(Vector3 from, Vector3 to, bool begin = true)
		{
			Vector3 camera = m_MainCamera.transform.position;
			if(begin)
			{
				Feed(TouchPhase.Began, from - camera);
			}
			for(int i = 1; i <= 5; i++)
			{
				Feed(TouchPhase.Moved, Vector3.Lerp(from, to, i / 5f) - camera);
			}
		}

		/// <summary>
		/// A view that keeps the parameters it was loaded with.
		/// </summary>
		private class ParametersView : View
		{
			public Dictionary<string, object> Parameters;

			public override void OnViewLoaded(Dictionary<string, object> parameters)
			{
				Parameters = parameters;
				base.OnViewLoaded(parameters);
			}
		}

		private CharacterAnimation Character(eCharacterName character)
		{
			return m_Scene.Room(character).GetComponentInChildren<CharacterAnimation>(true);
		}

		/// <summary>
		/// Taps the point of the world the GUI camera shows.
		/// </summary>
		private void TapGUI(Vector3 worldPoint)
		{
			Tap(m_GUICamera, worldPoint);
		}

		/// <summary>
		/// Taps the point of the world the main camera shows.
		/// </summary>
		private void TapWorld(Vector3 worldPoint)
		{
			Tap(m_MainCamera, worldPoint);
		}

		private static void Tap(Camera camera, Vector3 worldPoint)
		{
			Vector3 viewport = camera.WorldToViewportPoint(worldPoint);
			TapScreen(viewport.x * Screen.width, viewport.y * Screen.height);
		}

		private static void Feed(TouchPhase phase, Vector3 fromCentre)
		{
			UnityHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(CENTRE_X + fromCentre.x, CENTRE_Y + fromCentre.y) });
			UnityHost.Step(FRAME);
		}

		/// <summary>
		/// Records the events of the type.
		/// </summary>
		private void Listen<T>() where T : BaseGameEvent
		{
			System.Action<T> handler = m_Events.Add;
			GameEventDispatcher.AddEventHandler(handler);
			m_StopListening.Add(() => GameEventDispatcher.RemoveEventHandler(handler));
		}

		/// <summary>
		/// The keys of the recorded events of the type.
		/// </summary>
		private List<string> Keys<T>() where T : BaseGameEvent
		{
			return m_Events.OfType<T>().Select(e => e.Key).ToList();
		}

		private void BuildMainMenu()
		{
			m_Scene = new MainMenuScene(m_TransitionPrefab, m_SelectorPrefab);
			foreach(MainMenuState state in m_Scene.States.Values)
			{
				state.m_OnStateBegin += begun => m_StatesBegun.Add(begun.StateId);
			}
			m_Scene.Root.SetActive(true);
		}

		/// <summary>
		/// Starts the game and opens the main menu from the intro, with the given save data.
		/// </summary>
		/// <summary>
		/// From the main menu, the flow goes to the game scene and back, with the given parameters, as a run does.
		/// </summary>
		private void ReturnFromARun(Dictionary<string, object> parameters = null)
		{
			Flow.TriggerAction("PLAY");
			RunFor(1f);
			m_StatesBegun.Clear();
			m_Events.Clear();
			Flow.TriggerAction("GO_TO_MAIN_MENU", parameters);
			RunFor(1.5f);
		}

		private void OpenMainMenu(bool onboarded, int stars = 0, System.Action<SaveManager> saves = null)
		{
			StartGame();
			saves?.Invoke(SaveManager.Instance);
			CYLAVELSaveDataHandler.HasSeenStartGameAnnouncement = onboarded;
			SaveManager.Instance.Save("STARS_COUNT", stars);
			m_TransitionPrefab = GameRunTests.BuildTransition(out PlayerLivesVisual hearts);
			m_SelectorPrefab = new GameObject("MicroGameSelector").AddComponent<MicroGameSelector>();
			Flow.TriggerAction("GO_TO_MAIN_MENU");
			RunFor(1f);
		}

		private static void RunFor(float seconds)
		{
			UnityHost.Step(Mathf.RoundToInt(seconds / FRAME), FRAME);
		}
		#endregion
	}
}
