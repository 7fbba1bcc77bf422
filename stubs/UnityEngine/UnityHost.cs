// Part of the stand-in for the Unity engine: the host hook (not Unity API) used by the console player and tests.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>
	/// Drives the stand-in engine from outside: steps frames, feeds input and application events, and
	/// resets everything between tests.
	/// </summary>
	public static class UnityHost
	{
		#region Frames

		/// <summary>
		/// Runs one frame: input edges, Start for new behaviours, FixedUpdate (as many fixed steps as are
		/// due), Update, coroutines and Invokes, LateUpdate, OnGUI, end-of-frame coroutines, pending Destroy, async
		/// operations queued before the step, then frameCount++.
		/// </summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			EngineLoop.Step(deltaTime);
		}

		/// <summary>Runs <paramref name="frames"/> frames.</summary>
		public static void Step(int frames, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < frames; i++)
			{
				EngineLoop.Step(deltaTime);
			}
		}

		/// <summary>True once Application.Quit() was called.</summary>
		public static bool QuitRequested
		{
			get { return Application.QuitRequested; }
		}

		/// <summary>
		/// For tests: destroys every object and scene, resets Time, Input, Screen, the scenes (one empty
		/// active scene "Boot", build index 0), the quit flag, reachability, the Resources cache, the
		/// in-memory PlayerPrefs, the UI input and current event system, and clears the engine's static events
		/// (scene events, logMessageReceived).
		/// </summary>
		public static void Reset()
		{
			EngineLoop.Reset();
			SceneManager.ResetScenes();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			EventSystem.ResetAll();
		}

		/// <summary>
		/// For tests: makes Resources.Load of the path (and the asset loads built on it) give the object, as an asset the
		/// project would hold there does; prefabs are not written, so a test places the objects of the prefab it needs.
		/// Reset forgets it.
		/// </summary>
		public static void PlaceResource(string path, Object asset)
		{
			Resources.Place(path, asset);
		}

		/// <summary>The text and text colour of each IMGUI control the last frame's OnGUI calls showed.</summary>
		public static IReadOnlyList<(string Text, Color Color)> GUIShown
		{
			get { return GUI.s_Shown; }
		}

		#endregion

		#region Input

		/// <summary>Presses a key; GetKeyDown is true during the next step, GetKey while held.</summary>
		public static void KeyDown(KeyCode key)
		{
			Input.QueueKey(key, true);
		}

		/// <summary>Releases a key; GetKeyUp is true during the next step.</summary>
		public static void KeyUp(KeyCode key)
		{
			Input.QueueKey(key, false);
		}

		/// <summary>Presses a mouse button (0 left, 1 right, 2 middle) at a screen position.</summary>
		public static void MouseDown(int button, Vector3 position)
		{
			Input.SetMousePosition(position);
			Input.QueueKey(KeyCode.Mouse0 + button, true);
		}

		/// <summary>Releases a mouse button at a screen position.</summary>
		public static void MouseUp(int button, Vector3 position)
		{
			Input.SetMousePosition(position);
			Input.QueueKey(KeyCode.Mouse0 + button, false);
		}

		/// <summary>Sets Input.touchCount / GetTouch / touches for the next step.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			Input.SetPendingTouches(touches);
		}

		#endregion

		#region UI

		/// <summary>
		/// A finger presses the UI at a screen position, over <paramref name="over"/> (the object a raycast would hit);
		/// the current event system hands it on in its next Update.
		/// </summary>
		public static void UIPointerDown(GameObject over, Vector2 position)
		{
			EventSystem.QueuePointer(over, position, true);
		}

		/// <summary>The finger lifts at a screen position, over <paramref name="over"/> (null: over no UI).</summary>
		public static void UIPointerUp(GameObject over, Vector2 position)
		{
			EventSystem.QueuePointer(over, position, false);
		}

		/// <summary>The color a UI graphic shows now: its color times its cross-fade tint.</summary>
		public static Color ShownColor(Graphic graphic)
		{
			return graphic.ShownColor;
		}

		#endregion

		#region Application events

		/// <summary>Sends OnApplicationPause(paused) to every behaviour on an active GameObject.</summary>
		public static void SendApplicationPause(bool paused)
		{
			EngineLoop.Broadcast("OnApplicationPause", paused, true);
		}

		/// <summary>Sends OnApplicationFocus(focus) to every behaviour on an active GameObject.</summary>
		public static void SendApplicationFocus(bool focus)
		{
			EngineLoop.Broadcast("OnApplicationFocus", focus, true);
		}

		/// <summary>Sends OnApplicationQuit() to every behaviour on an active GameObject.</summary>
		public static void SendApplicationQuit()
		{
			EngineLoop.Broadcast("OnApplicationQuit", null, false);
		}

		/// <summary>Sets what Application.internetReachability reports.</summary>
		public static NetworkReachability InternetReachability
		{
			set { Application.SetReachability(value); }
		}

		#endregion
	}
}
