using System;
using System.IO;
using System.Linq;
using ChartboostSDK;
using DataServerStandIn;
using Landano.Advertisements;
using Landano.Chartboost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The ads debugger, opened by its step of the start (AdsDebuggerInitializer) from the prefab that the test builds:
	/// the tester chooses a mode, picks an app of the data server (a stand-in on 127.0.0.1, which the web requests are
	/// pointed at) and tries the ads of its placements on the Chartboost stand-in, then goes on to the game.
	/// </summary>
	public class AdsDebuggerTests : GameTest, IDisposable
	{
		private const string LAUNCHING = "Initialization: launching the flow XML/Flow at NATIVE_MOVIE_PLAYER";

		private static readonly string RecentAppsFile = Path.Combine(Application.temporaryCachePath, "RecentSearch.json");

		private readonly DataServer m_DataServer = new DataServer();

		public AdsDebuggerTests()
		{
			AdvertisementHelper.ResetAll();
			FreshStatics(typeof(Chartboost));
			LandanoS3Demo.IsUsingDevServer = false;
			File.Delete(RecentAppsFile);
			UnityHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Environment.SetEnvironmentVariable("UNITY_WEB_REQUEST_SERVER", m_DataServer.Url);
			m_DataServer.Apps["CYLAVEL_GOOGLEPLAY"] = "{}";
			m_DataServer.Apps["CYLAVEL_APPLE"] = "{}";
			m_DataServer.Apps["PUZZLES_GOOGLEPLAY"] = "{\"Build\":3}";
			m_DataServer.Countries["127.0.0.1"] = "CA";
			Serve("AdvertisementHelper", "{\"Enabled\":true,\"AdServices\":{\"CHARTBOOST\":1}}");
			Serve("Chartboost", "{\"Enabled\":true,\"Locations\":[{\"Enabled\":true,\"Location\":\"Launch\",\"Id\":\"cb-launch\"}," +
				"{\"Enabled\":true,\"Location\":\"Shop\",\"Id\":\"cb-shop\",\"Type\":\"Reward\"}]}");
		}

		public new void Dispose()
		{
			Serve("AdvertisementHelper", null);
			Serve("Chartboost", null);
			Environment.SetEnvironmentVariable("UNITY_WEB_REQUEST_SERVER", null);
			m_DataServer.Dispose();
			File.Delete(RecentAppsFile);
			base.Dispose();
		}

		[Fact]
		public void WithoutItsPrefabTheDebuggerStepFailsAndTheStartGoesOn()
		{
			StartGame();

			Assert.Contains("Initialization: AdsDebuggerInitializer failed", Log);
			Assert.Contains(LAUNCHING, Log);
		}

		[Fact]
		public void LoadGameClosesTheDebuggerAndTheStartGoesOn()
		{
			OpenDebugger();
			Assert.DoesNotContain(LAUNCHING, Log);

			Tap("LoadGame");
			UnityHost.Step(5);

			Assert.Null(AdsDebugManager.Instance);
			Assert.Contains("Initialization: AdsDebuggerInitializer succeeded", Log);
			Assert.Contains(LAUNCHING, Log);
		}

		[Theory]
		[InlineData("ModeSelection/QA", "QAPanel", "DevPanel")]
		[InlineData("ModeSelection/Developer", "DevPanel", "QAPanel")]
		public void ChosenModeOpensItsPanelOnceTheAdsAreReady(string mode, string opened, string closed)
		{
			OpenDebugger();

			Tap(mode);
			bool modeHidden = !Part("ModeSelection").activeSelf;
			ConfirmApp("CYLAVEL_GOOGLEPLAY");

			Assert.True(modeHidden);
			Assert.True(Part(opened).activeSelf);
			Assert.False(Part(closed).activeSelf);
		}

		[Fact]
		public void AppListIsFetchedFromTheDataServerAndTheConfirmedAppStartsTheDataServerClientAndTheAds()
		{
			OpenDebugger();
			Tap("ModeSelection/QA");
			InputField search = Part("DataServerPanel/Search").GetComponent<InputField>();

			Part("DataServerPanel/Environment").GetComponent<Dropdown>().value = 1;
			UnityHost.Step(2);
			string[] listed = AppsShown();
			string activeApp = search.text;
			search.text = "puzzles";
			string[] found = AppsShown();
			search.text = "PUZZLES_GOOGLEPLAY";
			Tap("DataServerPanel/Confirm");
			UnityHost.Step(2);

			Assert.Equal(new[] { "CYLAVEL_GOOGLEPLAY", "PUZZLES_GOOGLEPLAY" }, listed);
			Assert.Equal("CYLAVEL_GOOGLEPLAY", activeApp);
			Assert.Equal(new[] { "PUZZLES_GOOGLEPLAY" }, found);
			Assert.Equal(new[] { "/v1/apps", "/v1/configs/PUZZLES_GOOGLEPLAY?language=EN" }, m_DataServer.Requests);
			Assert.Equal("CA", SingletonComponent<DataServerClient>.Instance.ClientCountryCode);
			Assert.True(AdvertisementHelper.Initialized);
			Assert.True(AdvertisementHelper.GetAdWrapper<CBWrapper>().Initialized);
			Assert.Contains("PUZZLES_GOOGLEPLAY", File.ReadAllText(RecentAppsFile));
		}

		[Fact]
		public void PlacementsOfTheServiceAreListedAndAnAdIsShownAndPreloadedAtTheChosenOne()
		{
			OpenDebugger();
			Tap("ModeSelection/Developer");
			ConfirmApp("CYLAVEL_GOOGLEPLAY");
			Dropdown locations = Part("DevPanel/Locations").GetComponent<Dropdown>();
			Chartboost.Fills = true;

			Part("DevPanel/DirectCalls").GetComponent<Toggle>().isOn = true;
			Part("DevPanel/Services").GetComponent<Dropdown>().value = 1;
			string[] listed = locations.options.Select(option => option.text).ToArray();
			locations.value = 1;
			Tap("DevPanel/Preload");
			Tap("DevPanel/Show");
			UnityHost.Step();

			Assert.Equal(new[] { "Launch", "Shop" }, listed);
			Assert.Equal(new[] { "Initialize()", "CacheRewardedVideo(cb-shop)", "ShowRewardedVideo(cb-shop)" }, Chartboost.Sent);
		}

		/// <summary>
		/// Places the debugger's prefab and starts the game: its step of the start opens it.
		/// </summary>
		private void OpenDebugger()
		{
			UnityHost.PlaceResource("Prefabs/AdsDebugUI", BuildPrefab());
			StartGame();
		}

		/// <summary>
		/// Picks the production environment, which fetches the app list, then confirms the app.
		/// </summary>
		private void ConfirmApp(string app)
		{
			Part("DataServerPanel/Environment").GetComponent<Dropdown>().value = 1;
			UnityHost.Step(2);
			Part("DataServerPanel/Search").GetComponent<InputField>().text = app;
			Tap("DataServerPanel/Confirm");
			UnityHost.Step(2);
		}

		private string[] AppsShown()
		{
			return Part("DataServerPanel/AppGrid").GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
		}

		private static GameObject Part(string path)
		{
			return AdsDebugManager.Instance.transform.Find(path).gameObject;
		}

		private static void Tap(string path)
		{
			GameObject control = Part(path);
			UnityHost.UIPointerDown(control, Vector2.zero);
			UnityHost.Step();
			UnityHost.UIPointerUp(control, Vector2.zero);
			UnityHost.Step();
		}

		/// <summary>
		/// What the prefab Prefabs/AdsDebugUI holds: the manager with its event system, spinner, quit and load-game
		/// buttons; the mode selection; the data server panel (environments, search box, app grid and its item, confirm);
		/// the QA and developer panels. It is kept under an inactive holder, as an asset is out of the scene.
		/// </summary>
		private static GameObject BuildPrefab()
		{
			GameObject holder = new GameObject("Prefabs");
			holder.SetActive(false);
			Transform root = Child<Transform>(holder.transform, "AdsDebugUI");
			ModeSelection modeSelection = Child<ModeSelection>(root, "ModeSelection");
			Transform dataServerPanel = Child<Transform>(root, "DataServerPanel");
			Transform appItem = Child<Transform>(dataServerPanel, "AppItem");
			Child<Text>(appItem, "Name");
			Child<LandanoS3Demo>(dataServerPanel, "Demo")
				.Set("m_DataServerCLientName", Child<InputField>(dataServerPanel, "Search"))
				.Set("m_GridTemplate", appItem.gameObject)
				.Set("m_GridParent", Child<Transform>(dataServerPanel, "AppGrid").gameObject)
				.Set("m_NoInternet", Child<Text>(dataServerPanel, "NoInternet"))
				.Set("m_DataServerConfirmButton", Child<Button>(dataServerPanel, "Confirm"))
				.Set("m_EnvironmentDropdown", Options(Child<Dropdown>(dataServerPanel, "Environment"), "Environment", "Production", "Development"));
			BaseDebuggerUI qaPanel = Panel(Child<QAMainPanel>(root, "QAPanel"));
			Transform devPanel = Panel(Child<AdsDebugUI>(root, "DevPanel")).transform;
			devPanel.GetComponent<AdsDebugUI>()
				.Set("m_UseDirectCalls", Child<Toggle>(devPanel, "DirectCalls"))
				.Set("m_AdsServiceDropDown", Options(Child<Dropdown>(devPanel, "Services"), "Service", "CHARTBOOST"))
				.Set("m_LocationPrefix", Child<InputField>(devPanel, "Prefix"))
				.Set("m_LoadDefaultAdsConfigsButton", Child<Button>(devPanel, "LoadDefaults"))
				.Set("m_AdTypeDropdown", Options(Child<Dropdown>(devPanel, "AdType"), "Interstitial", "Reward"));
			modeSelection
				.Set("m_QAMode", Child<Button>(modeSelection.transform, "QA"))
				.Set("m_DevMode", Child<Button>(modeSelection.transform, "Developer"))
				.Set("m_LoadGame", Child<Button>(root, "LoadGame"))
				.Set("m_DataserverPanel", dataServerPanel.gameObject.AddComponent<Animation>());
			root.gameObject.AddComponent<AdsDebugManager>()
				.Set("m_QuitButton", Child<Button>(root, "Quit"))
				.Set("m_EventSystem", root.gameObject.AddComponent<EventSystem>())
				.Set("m_Spinner", Child<RectTransform>(root, "Spinner"))
				.Set("m_LoadingText", Child<Text>(root, "Loading"))
				.Set("m_AdsUI", qaPanel)
				.Set("m_ModeSelection", modeSelection)
				.Set("m_DevPanel", devPanel.gameObject.AddComponent<Animation>())
				.Set("m_QAPanel", qaPanel.gameObject.AddComponent<Animation>())
				.Set("m_DataserverPanel", dataServerPanel.GetComponent<Animation>());
			return root.gameObject;
		}

		/// <summary>
		/// A mode's panel, hidden until the ads are ready, with its locations, custom location, preload, reward, show and
		/// title controls.
		/// </summary>
		private static BaseDebuggerUI Panel(BaseDebuggerUI panel)
		{
			Transform parent = panel.transform;
			panel.gameObject.SetActive(false);
			return panel
				.Set("m_LocationsDropdown", Options(Child<Dropdown>(parent, "Locations")))
				.Set("m_CustomLocation", Child<InputField>(parent, "CustomLocation"))
				.Set("m_CustomLocationTitle", Child<Text>(parent, "CustomLocationTitle").gameObject)
				.Set("m_PreLoadButton", Child<Button>(parent, "Preload"))
				.Set("m_IsRewardAd", Child<Toggle>(parent, "IsReward"))
				.Set("m_ShowAdButtonFired", Child<Button>(parent, "Show"))
				.Set("m_AppTile", Child<Text>(parent, "AppTitle"))
				.Set("m_ConsoleTitle", Child<Text>(parent, "ConsoleTitle"))
				.Set("m_BundleId", Child<Text>(parent, "BundleId"))
				.Set("m_ServerMode", Child<Text>(parent, "ServerMode"));
		}

		/// <summary>
		/// A dropdown with its caption, showing the first of its options.
		/// </summary>
		private static Dropdown Options(Dropdown dropdown, params string[] options)
		{
			Text caption = Child<Text>(dropdown.transform, "Label");
			caption.text = options.FirstOrDefault() ?? string.Empty;
			return dropdown.Set("m_CaptionText", caption).Set("m_Options", options.Select(option => new Dropdown.OptionData(option)).ToList());
		}

		private static T Child<T>(Transform parent, string name) where T : Component
		{
			GameObject child = new GameObject(name, typeof(RectTransform));
			child.transform.parent = parent;
			return child.GetComponent<T>() ?? child.AddComponent<T>();
		}
	}
}
