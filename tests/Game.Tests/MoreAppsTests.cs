using System;
using System.Linq;
using Landano.Advertisements;
using NativeWebView;
using TelraTia.AgeGates.Initialization;
using TelraTia.MoreApps;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The More Apps page: a menu shows the More Apps button, whose press opens the page in the native web view (the
	/// stand-in, whose page the test plays); leaving the game from the page is behind the content age gate.
	/// </summary>
	public class MoreAppsTests : GameTest
	{
		private const string CONTENT_URL = "http://127.0.0.1:8080/moreapps";

		private static FlowManager Flow => SingletonComponent<FlowManager>.Instance;

		private AgeGateScene m_Gate;
		private GameObject m_Menu;

		public MoreAppsTests()
		{
			FreshStatics(typeof(WebViewPlugin));
			FreshStatics(typeof(AgeGateInitializer));
			AdvertisementHelper.ResetAll();
			// A new session's sound.
			AudioListener.volume = 1f;
			AddViewScenes("NativeMoviePlayer");
			SceneContents["MoreAppsContentVerification"] = scene => m_Gate = AgeGateScene.Create("MoreAppsContentVerification");
		}

		[Fact]
		public void MoreAppsOpensItsPageAndClosesBackToTheLastView()
		{
			StartGame();
			UIButton moreAppsButton = ShowMoreAppsButton();

			TapScreen(960f, 540f);
			Assert.Equal(new[] { "Open(MoreApps, " + CONTENT_URL + ", True)" }, WebViewPlugin.Sent);
			Assert.True(WebViewPlugin.IsShown);
			Assert.False(moreAppsButton.gameObject.activeSelf);

			WebViewPlugin.PageSends("jcallback://command/moreAppsLoaded");
			WebViewPlugin.PageSends("jcallback://command/close");
			UnityHost.Step();

			Assert.Equal("Close()", WebViewPlugin.Sent.Last());
			Assert.False(WebViewPlugin.IsShown);
			Assert.Null(GameObject.Find("MoreApps"));
			Assert.True(moreAppsButton.gameObject.activeSelf);
			Assert.Equal("NATIVE_MOVIE_PLAYER", Flow.CurrentView.Key);
			Assert.True(SaveManager.Instance.Load("MORE_APPS_ALREADY_VIEWED", false));
		}

		[Theory]
		[InlineData(true, "Hide() SendToAnalytics() Close() OpenStore(com.other.app, market://details?id=com.other.app)")]
		[InlineData(false, "Hide() Close()")]
		public void LeavingForAStoreFromThePageIsBehindTheContentAgeGate(bool answersRightly, string pageCalls)
		{
			StartGame();
			ShowMoreAppsButton();
			TapScreen(960f, 540f);

			WebViewPlugin.PageSends("jcallback://command/openStorePreview/com.other.app/" + Uri.EscapeDataString("market://details?id=com.other.app"));
			UnityHost.Step(10);
			Assert.Equal("MORE_APPS_CONTENT_VERIFICATION", Flow.CurrentView.Key);
			Assert.False(WebViewPlugin.IsShown);
			m_Gate.AnswerUntilClosed(answersRightly);

			Assert.Equal(pageCalls, string.Join(" ", WebViewPlugin.Sent.Skip(1)));
			Assert.False(WebViewPlugin.IsShown);
			Assert.Null(GameObject.Find("MoreApps"));
			Assert.Equal(1f, AudioListener.volume);
		}

		/// <summary>
		/// The main menu shows the More Apps button (at the screen's centre) as it becomes interactive; the page's
		/// address comes from the remote settings.
		/// </summary>
		private UIButton ShowMoreAppsButton()
		{
			CreateCameras();
			GameObject button = new GameObject("MoreAppsButton");
			button.SetActive(false);
			button.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
			button.AddComponent<UIButton>();
			UnityHost.PlaceResource("MoreAppsButton", button);
			GameObject overlay = new GameObject("MoreAppsOverlayScreen");
			overlay.SetActive(false);
			UnityHost.PlaceResource("MoreAppsOverlayScreen", overlay);
			m_Menu = new GameObject("MainMenu");

			Serve("MoreApps", "{\"ContentURL\":\"" + CONTENT_URL + "\"}");
			MoreAppsManager.Instance.ShowMoreAppsButton("MainMenu", null, m_Menu.transform);
			Serve("MoreApps", null);
			UnityHost.Step();
			return m_Menu.GetComponentInChildren<UIButton>(true);
		}
	}
}
