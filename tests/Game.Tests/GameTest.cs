using System;
using System.Collections.Generic;
using TelraTia.Initialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
	/// <summary>
	/// Base of the tests: a fresh engine for each test, the log it prints, and the scenes' part.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		/// <summary>
		/// What Debug printed during the test.
		/// </summary>
		protected readonly List<string> Log = new List<string>();

		/// <summary>
		/// What each scene holds once loaded, by scene name: the test does the scene's part.
		/// </summary>
		protected readonly Dictionary<string, Action<Scene>> SceneContents = new Dictionary<string, Action<Scene>>();

		protected GameTest()
		{
			UnityHost.Reset();
			Application.logMessageReceived += OnLog;
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			SceneManager.sceneLoaded -= OnSceneLoaded;
			UnityHost.Reset();
		}

		/// <summary>
		/// Starts the game as the boot scene does, and steps the given frames.
		/// </summary>
		protected void StartGame(int frames = 10)
		{
			new GameObject("Initialization").AddComponent<InitializationRunner>();
			UnityHost.Step(frames);
		}

		/// <summary>
		/// Makes every scene of the given names hold a view object of that name.
		/// </summary>
		protected void AddViewScenes(params string[] sceneNames)
		{
			foreach(string sceneName in sceneNames)
			{
				SceneContents[sceneName] = scene => new GameObject(sceneName).AddComponent<RecordingView>();
			}
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			Log.Add(condition);
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if(SceneContents.TryGetValue(scene.name, out Action<Scene> fill))
			{
				fill(scene);
			}
		}
	}

	/// <summary>
	/// A view that records what the flow asked of it.
	/// </summary>
	public class RecordingView : View
	{
		public readonly List<string> Calls = new List<string>();

		protected override void OnViewOpened() { Calls.Add("Opened"); base.OnViewOpened(); }
		protected override void OnViewClosed() { Calls.Add("Closed"); base.OnViewClosed(); }
		protected override void OnFocusGain() { Calls.Add("FocusGain"); base.OnFocusGain(); }
		protected override void OnFocusLost() { Calls.Add("FocusLost"); base.OnFocusLost(); }
	}
}
