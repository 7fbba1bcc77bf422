using System;
using System.IO;
using System.Linq;
using ChartboostSDK;
using DataServerStandIn;
using Landano.Advertisements;
using Landano.Chartboost;
using UnityEngine;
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
		[InlineData("ModeSelection/m_QAMode", "QAPanel", "DevPanel")]
		[InlineData("ModeSelection/m_DevMode", "DevPanel", "QAPanel")]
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
			Tap("ModeSelection/m_QAMode");
			InputField search = Part("DataServerPanel/m_DataServerCLientName").GetComponent<InputField>();

			Part("DataServerPanel/m_EnvironmentDropdown").GetComponent<Dropdown>().value = 1;
			UnityHost.Step(2);
			string[] listed = AppsShown();
			string activeApp = search.text;
			search.text = "puzzles";
			string[] found = AppsShown();
			search.text = "PUZZLES_GOOGLEPLAY";
			Tap("DataServerPanel/m_DataServerConfirmButton");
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
			Tap("ModeSelection/m_DevMode");
			ConfirmApp("CYLAVEL_GOOGLEPLAY");
			Dropdown locations = Part("DevPanel/m_LocationsDropdown").GetComponent<Dropdown>();
			Chartboost.Fills = true;

			Part("DevPanel/m_UseDirectCalls").GetComponent<Toggle>().isOn = true;
			Part("DevPanel/m_AdsServiceDropDown").GetComponent<Dropdown>().value = 1;
			string[] listed = locations.options.Select(option => option.text).ToArray();
			locations.value = 1;
			Tap("DevPanel/m_PreLoadButton");
			Tap("DevPanel/m_ShowAdButtonFired");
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
			Part("DataServerPanel/m_EnvironmentDropdown").GetComponent<Dropdown>().value = 1;
			UnityHost.Step(2);
			Part("DataServerPanel/m_DataServerCLientName").GetComponent<InputField>().text = app;
			Tap("DataServerPanel/m_DataServerConfirmButton");
			UnityHost.Step(2);
		}

		private string[] AppsShown()
		{
			return Part("DataServerPanel/m_GridParent").GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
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
		/// What the prefab Prefabs/AdsDebugUI holds: the manager with its spinner, quit and load-game buttons; the mode
		/// selection; the data server panel (environments, search box, app grid and its item, confirm); the QA and
		/// developer panels. It is kept under an inactive holder, as an asset is out of the scene.
		/// </summary>
		private static GameObject BuildPrefab()
		{
			GameObject holder = new GameObject("Prefabs");
			holder.SetActive(false);
			Transform root = Child<Transform>(holder.transform, "AdsDebugUI");
			LandanoS3Demo dataServerPanel = Child<LandanoS3Demo>(root, "DataServerPanel").Fill();
			new GameObject("Name").AddComponent<Text>().transform.parent = dataServerPanel.transform.Find("m_GridTemplate");
			Options(dataServerPanel.transform, "m_EnvironmentDropdown", "Environment", "Production", "Development");
			AdsDebugUI devPanel = Panel<AdsDebugUI>(root, "DevPanel");
			Options(devPanel.transform, "m_AdsServiceDropDown", "Service", "CHARTBOOST");
			Options(devPanel.transform, "m_AdTypeDropdown", "Interstitial", "Reward");
			ModeSelection modeSelection = Child<ModeSelection>(root, "ModeSelection")
				.Set("m_LoadGame", Child<Button>(root, "LoadGame"))
				.Set("m_DataserverPanel", dataServerPanel.gameObject.AddComponent<Animation>()).Fill();
			root.gameObject.AddComponent<AdsDebugManager>()
				.Set("m_Spinner", Child<RectTransform>(root, "Spinner"))
				.Set("m_AdsUI", Panel<QAMainPanel>(root, "QAPanel"))
				.Set("m_ModeSelection", modeSelection)
				.Set("m_DevPanel", devPanel.gameObject.AddComponent<Animation>())
				.Set("m_QAPanel", root.Find("QAPanel").gameObject.AddComponent<Animation>())
				.Set("m_DataserverPanel", dataServerPanel.GetComponent<Animation>()).Fill();
			return root.gameObject;
		}

		/// <summary>
		/// A mode's panel, hidden until the ads are ready.
		/// </summary>
		private static T Panel<T>(Transform root, string name) where T : BaseDebuggerUI
		{
			T panel = Child<T>(root, name).Fill();
			panel.gameObject.SetActive(false);
			return panel;
		}

		/// <summary>
		/// Gives the dropdown its options, the first one shown.
		/// </summary>
		private static void Options(Transform parent, string dropdown, params string[] options)
		{
			Dropdown control = parent.Find(dropdown).GetComponent<Dropdown>();
			control.options.AddRange(options.Select(option => new Dropdown.OptionData(option)));
			control.captionText.text = options[0];
		}

		private static T Child<T>(Transform parent, string name) where T : Component
		{
			GameObject child = new GameObject(name, typeof(RectTransform));
			child.transform.parent = parent;
			return child.GetComponent<T>() ?? child.AddComponent<T>();
		}
	}
}
