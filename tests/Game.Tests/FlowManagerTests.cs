/*
 * Tests the flow manager as StartGame loads it from the game's flow XML. The views are cast to
 * RecordingView, whose Calls list records the open, close and focus calls each view gets. A few
 * frames after each action give the view change time to finish, including loading the new view's
 * scene and unloading the old one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The flow, as the start launches it from XML/Flow.
	/// </summary>
	public class FlowManagerTests : GameTest
	{
		private static FlowManager Flow => SingletonComponent<FlowManager>.Instance;

		public FlowManagerTests()
		{
			// These are the view scenes the flow's actions open.
			AddViewScenes("NativeMoviePlayer", "MainMenu", "Store");
		}

		[Fact]
		public void StartLoadsTheFlowAndOpensTheFirstView()
		{
			StartGame();

			Assert.Equal("NATIVE_MOVIE_PLAYER", Flow.CurrentView.Key);
			Assert.Equal(new[] { "Opened" }, ((RecordingView)Flow.CurrentView).Calls);
			Assert.False(Flow.IsBusy);
			Assert.True(SingletonComponent<TouchManager>.Instance.IsHandlingTouches);
		}

		[Fact]
		public void ActionChangesViewAndClosesTheOldOne()
		{
			StartGame();
			RecordingView intro = (RecordingView)Flow.CurrentView;

			Assert.True(Flow.TriggerAction("GO_TO_MAIN_MENU"));
			UnityHost.Step(10);

			Assert.Equal("MAIN_MENU", Flow.CurrentView.Key);
			Assert.Equal("NATIVE_MOVIE_PLAYER", Flow.LastActiveViewKey);
			Assert.Equal(new[] { "Opened", "Closed" }, intro.Calls);
			// Unity's == reports a destroyed object as null, so this is true once the scene
			// holding the intro is unloaded.
			Assert.True(intro == null, "the intro's scene is unloaded");
		}

		[Fact]
		public void PopupStacksOverTheViewAndCloseUnstacksIt()
		{
			StartGame();
			Flow.TriggerAction("GO_TO_MAIN_MENU");
			UnityHost.Step(10);
			RecordingView mainMenu = (RecordingView)Flow.CurrentView;

			Assert.True(Flow.TriggerAction("GO_TO_STORE"));
			UnityHost.Step(10);
			RecordingView store = (RecordingView)Flow.CurrentView;

			Assert.Equal("STORE", store.Key);
			Assert.True(Flow.IsViewOnTheStack("MAIN_MENU"));
			// The popup's view is placed at z -4, in front of the view it covers.
			Assert.Equal(-4f, store.transform.localPosition.z);

			Assert.True(Flow.TriggerAction("CLOSE"));
			UnityHost.Step(10);

			Assert.Same(mainMenu, Flow.CurrentView);
			Assert.Equal(new[] { "Opened", "FocusLost", "FocusGain" }, mainMenu.Calls);
			Assert.Equal(new[] { "Opened", "Closed" }, store.Calls);
			Assert.True(store == null, "the store's scene is unloaded");
		}

		[Fact]
		public void ActionTriggeredWhileBusyIsQueuedAndRunsAfter()
		{
			StartGame();
			Flow.TriggerAction("GO_TO_MAIN_MENU");

			Assert.True(Flow.IsBusy);
			// False here means the action was held back while the flow was busy; 20 frames cover
			// both view changes.
			Assert.False(Flow.TriggerAction("GO_TO_STORE"));
			UnityHost.Step(20);

			Assert.Equal("STORE", Flow.CurrentView.Key);
			Assert.True(Flow.IsViewOnTheStack("MAIN_MENU"));
		}

		[Fact]
		public void ActionsQueuedWhileBusyStopRunningOnceOneMakesTheFlowBusy()
		{
			AddViewScenes("Dialog");
			StartGame();
			Flow.TriggerAction("GO_TO_MAIN_MENU");
			Flow.TriggerAction("GO_TO_STORE");
			Flow.TriggerAction("GO_TO_DIALOG");

			// Once the first queued action makes the flow busy, the next one is not queued again without end: the
			// flow clears what is left after the load.
			Assert.True(Task.Run(() => UnityHost.Step(30)).Wait(TimeSpan.FromSeconds(20)), "the queued actions kept running");
			// The dialog action, left over once the store made the flow busy, is dropped.
			Assert.Equal("STORE", Flow.CurrentView.Key);
			Assert.False(Flow.IsBusy);
		}

		[Fact]
		public void BackButtonTriggersTheViewsDefaultAction()
		{
			StartGame();

			// The key is held for one frame and then released.
			UnityHost.KeyDown(KeyCode.Escape);
			UnityHost.Step();
			UnityHost.KeyUp(KeyCode.Escape);
			UnityHost.Step(10);

			Assert.Equal("MAIN_MENU", Flow.CurrentView.Key);
		}

		[Fact]
		public void FlowFileThatFailsToParseIsReported()
		{
			// Loads a flow file without starting the game.
			FlowManager.sFlowManagerXMLData data = FlowManager.Load("XML/BrokenFlow");

			Assert.Null(data.views);
			Assert.Null(data.flowActions);
			Assert.Contains(Log, line => line.Contains("XmlException"));
		}
	}
}
