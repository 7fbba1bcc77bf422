using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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

		/// <summary>
		/// Where the remote-configuration stand-in finds the files it serves.
		/// </summary>
		protected static readonly string ServedFolder = Path.Combine(AppContext.BaseDirectory, "Resources", "Swrve");

		/// <summary>
		/// The test's own folder, holding the device's data (Application.persistentDataPath) and the cloud save.
		/// </summary>
		protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(DataFolder, "device"));
			Environment.SetEnvironmentVariable("CLOUD_SAVE_PATH", Path.Combine(DataFolder, "cloud"));
			UnityHost.Reset();
			// Each test is a fresh process.
			SaveManager.m_Loaded = false;
			Application.logMessageReceived += OnLog;
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		public virtual void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			SceneManager.sceneLoaded -= OnSceneLoaded;
			UnityHost.Reset();
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
			Environment.SetEnvironmentVariable("CLOUD_SAVE_PATH", null);
			if(Directory.Exists(DataFolder))
			{
				Directory.Delete(DataFolder, true);
			}
		}

		/// <summary>
		/// Starts the game as the boot scene does, and steps the given frames.
		/// </summary>
		protected void StartGame(int frames = 10)
		{
			new GameObject("Initialization").AddComponent<InitializationRunner>();
			new GameObject("SaveManager").AddComponent<SaveManager>();
			new GameObject("AudioManager").AddComponent<AudioManager>();
			new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
			UnityHost.Step(frames);
		}

		/// <summary>
		/// The game is sent to the background and ends, then starts again: a new SaveManager loads what was saved.
		/// </summary>
		protected static SaveManager Restart()
		{
			UnityHost.SendApplicationPause(true);
			UnityHost.SendApplicationQuit();
			UnityHost.Reset();
			SaveManager.m_Loaded = false;
			return SaveManager.Instance;
		}

		/// <summary>
		/// Gives a class's static state as a fresh process has it, once its static constructor has run: each
		/// collection new and empty, each other field its default. (A static constructor runs once a process.)
		/// </summary>
		protected static void FreshStatics(Type type)
		{
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach(FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if(field.IsLiteral || field.IsInitOnly)
				{
					continue;
				}
				Type fieldType = field.FieldType;
				bool isCollection = typeof(ICollection).IsAssignableFrom(fieldType) || fieldType.Name.StartsWith("Stack") || fieldType.Name.StartsWith("HashSet");
				field.SetValue(null, isCollection ? Activator.CreateInstance(fieldType) : fieldType.IsValueType ? Activator.CreateInstance(fieldType) : null);
			}
		}

		/// <summary>
		/// Makes the remote-configuration stand-in serve the text for the key, or nothing for null.
		/// </summary>
		protected static void Serve(string key, string json)
		{
			string path = Path.Combine(ServedFolder, key + ".json");
			Directory.CreateDirectory(ServedFolder);
			if(json == null)
			{
				File.Delete(path);
				return;
			}
			File.WriteAllText(path, json);
		}

		/// <summary>
		/// The scene's CameraManager and its main and GUI cameras: each at the world's centre, 10 units in front of it,
		/// seeing the screen's pixels one for one, so the world point of a touch is its screen position less the
		/// screen's centre (960, 540).
		/// </summary>
		protected static void CreateCameras()
		{
			new GameObject("CameraManager").AddComponent<CameraManager>().Set("m_MainCamera", CreateCamera("MainCamera")).Set("m_GUICamera", CreateCamera("GUICamera"));
		}

		/// <summary>
		/// Taps the screen at the position with the mouse's left button, as a finger would.
		/// </summary>
		protected static void TapScreen(float x, float y)
		{
			UnityHost.MouseDown(0, new Vector3(x, y));
			UnityHost.MouseUp(0, new Vector3(x, y));
			UnityHost.Step();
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

		private static Camera CreateCamera(string name)
		{
			Camera camera = new GameObject(name).AddComponent<Camera>();
			camera.transform.position = new Vector3(0f, 0f, -10f);
			camera.orthographicSize = 540f;
			return camera;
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
