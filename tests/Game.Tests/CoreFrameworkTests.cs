using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The framework's timing, services and reachability, as the game's files use them.
	/// </summary>
	public class CoreFrameworkTests : GameTest
	{
		/// <summary>
		/// A countdown stepped each frame, as the game's components step theirs from Update.
		/// </summary>
		private static Timer SteppedTimer(float duration, List<string> calls)
		{
			Timer timer = new Timer(duration, false);
			timer.m_OnDone = () => calls.Add("done");
			UpdateRunner.UpdateCallback += timer.Update;
			return timer;
		}

		[Fact]
		public void TimerFiresOnceAfterItsDurationAndNotWhenStopped()
		{
			List<string> calls = new List<string>();
			Timer timer = SteppedTimer(0.5f, calls);
			timer.Start();

			UnityHost.Step(20);
			Assert.Empty(calls);
			UnityHost.Step(20);
			Assert.Equal(new[] { "done" }, calls);
			Assert.True(timer.IsDone);
			Assert.False(timer.IsStarted);
			UnityHost.Step(60);
			Assert.Single(calls);

			timer.Start();
			UnityHost.Step(10);
			timer.Stop();
			UnityHost.Step(60);
			Assert.Single(calls);
		}

		[Fact]
		public void TimerPausedKeepsItsTimeAndRestartFromDoneRepeats()
		{
			List<string> calls = new List<string>();
			Timer timer = SteppedTimer(0.5f, calls);
			timer.Start();
			UnityHost.Step(15);
			timer.Pause();
			UnityHost.Step(60);
			Assert.Empty(calls);
			Assert.Equal(0.25f, timer.TimeSpent, 3);
			Assert.Equal(0.5f, timer.Ratio, 3);

			// As MainMenuTVController and SchoolDanceController do: the callback rearms the timer.
			timer.m_OnDone = () => { calls.Add("done"); timer.Restart(); };
			timer.Start();
			UnityHost.Step(100);
			Assert.Equal(3, calls.Count);
		}

		[Fact]
		public void DelayCallCallsAfterItsDelay()
		{
			List<string> calls = new List<string>();
			DelayCall.BySeconds(0.5f, () => calls.Add("seconds"));
			DelayCall.ByOneFrame(() => calls.Add("frame"));
			Assert.Empty(calls);

			// Between steps the engine already counts the coming frame, so the next one is the frame after it.
			UnityHost.Step(1);
			Assert.Empty(calls);
			UnityHost.Step(1);
			Assert.Equal(new[] { "frame" }, calls);
			UnityHost.Step(20);
			Assert.Single(calls);
			UnityHost.Step(20);
			Assert.Equal(new[] { "frame", "seconds" }, calls);
		}

		[Fact]
		public void DelayCallCancelledByTagIsNotCalled()
		{
			List<string> calls = new List<string>();
			DelayCall.BySeconds(0.1f, () => calls.Add("hint"), "HAND_HINT");
			DelayCall.BySeconds(0.1f, () => calls.Add("other"), "OTHER");
			DelayCall.CancelWithTag("HAND_HINT");

			UnityHost.Step(20);
			Assert.Equal(new[] { "other" }, calls);
		}

		[Fact]
		public void SceneServiceLocatorGivesTheSameServiceUntilReleased()
		{
			HandHintProbe first = new GameObject("First").AddComponent<HandHintProbe>();
			Assert.Same(first, SceneServiceLocator.Instance.GetService<HandHintProbe>());

			// Another scene's service: found only once the first view's close has released the locator.
			first.gameObject.SetActive(false);
			HandHintProbe second = new GameObject("Second").AddComponent<HandHintProbe>();
			Assert.Same(first, SceneServiceLocator.Instance.GetService<HandHintProbe>());

			SceneServiceLocator.Release();
			Assert.Same(second, SceneServiceLocator.Instance.GetService<HandHintProbe>());
		}

		[Fact]
		public void ReachabilityCallsBackOnChangeOnly()
		{
			UnityHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			List<bool> calls = new List<bool>();
			LandanoInternetReachability.OnReacheabiltyChanged callback = calls.Add;
			LandanoInternetReachability.Instance.RegisterCallback(callback);
			Assert.True(LandanoInternetReachability.Instance.IsInternetReachable);

			UnityHost.Step(5);
			UnityHost.InternetReachability = NetworkReachability.NotReachable;
			UnityHost.Step(5);
			Assert.Equal(new[] { false }, calls);
			Assert.False(LandanoInternetReachability.Instance.IsInternetReachable);

			LandanoInternetReachability.Instance.UnRegisterCallback(callback);
			UnityHost.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
			UnityHost.Step(5);
			Assert.Single(calls);
		}
	}

	/// <summary>
	/// A scene service, as the hand hint manager is one.
	/// </summary>
	public class HandHintProbe : MonoBehaviour
	{
	}
}
