// Part of the stand-in for the Unity engine: scene loading and unloading (scenes are empty; games fill them).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Scene management. Scenes have no stored content: loading one by name makes an empty scene of that
	/// name. New GameObjects go to the active scene, except while sceneLoaded is raised for a scene, when
	/// they go to that scene. The boot scene "Boot" has build index 0, other scenes -1.
	/// </summary>
	public class SceneManager
	{
		#region Fields

		private const string k_BootSceneName = "Boot";
		private static readonly Dictionary<int, SceneData> s_Table = new Dictionary<int, SceneData>();
		private static readonly List<SceneData> s_Loaded = new List<SceneData>();
		private static SceneData s_Active;
		private static SceneData s_DontDestroyOnLoad;
		private static SceneData s_NewObjectsOverride;
		private static int s_NextHandle;
		private static int s_PendingLoads;

		#endregion

		#region Construction

		static SceneManager()
		{
			ResetScenes();
		}

		#endregion

		#region Events

		/// <summary>Raised after a scene has been loaded.</summary>
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		#endregion

		#region Queries

		/// <summary>Returns a loaded scene by name (invalid scene if none).</summary>
		private static Scene GetSceneByName(string name)
		{
			foreach (SceneData data in s_Loaded)
			{
				if (data.Name == name)
				{
					return new Scene(data.Handle);
				}
			}
			return default(Scene);
		}

		#endregion

		#region Loading

		/// <summary>Creates an empty, loaded scene (not active).</summary>
		public static Scene CreateScene(string sceneName)
		{
			foreach (SceneData data in s_Loaded)
			{
				if (data.Name == sceneName)
				{
					throw new ArgumentException("A scene named '" + sceneName + "' already exists.");
				}
			}
			SceneData created = NewScene(sceneName, -1);
			s_Loaded.Add(created);
			return new Scene(created.Handle);
		}

		/// <summary>Loads the scene at the start of the next frame step, as Unity does: its objects wake then, before that
		/// frame's Update.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			int buildIndex = BuildIndexOf(sceneName);
			s_PendingLoads++;
			EngineLoop.QueueSceneLoad(() =>
			{
				s_PendingLoads--;
				DoLoad(sceneName, buildIndex, mode);
			});
		}

		/// <summary>Loads the scene on the next frame step.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			int buildIndex = BuildIndexOf(sceneName);
			return QueueLoad(sceneName, buildIndex, mode);
		}

		/// <summary>Unloads the loaded scene with that name on the next frame step.</summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return UnloadSceneAsync(GetSceneByName(sceneName));
		}

		/// <summary>Unloads the scene on the next frame step (its objects are destroyed then).</summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			SceneData data = FindData(scene.handle);
			if (data == null || !data.IsLoaded || data == s_DontDestroyOnLoad)
			{
				throw new ArgumentException("Scene to unload is invalid");
			}
			if (data.IsUnloading)
			{
				return null;
			}
			int remaining = 0;
			foreach (SceneData loaded in s_Loaded)
			{
				if (!loaded.IsUnloading)
				{
					remaining++;
				}
			}
			if (remaining + s_PendingLoads <= 1)
			{
				Debug.LogWarning("Unloading the last loaded scene " + data.Name + ", is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene.");
				return null;
			}
			data.IsUnloading = true;
			AsyncOperation operation = new AsyncOperation(() =>
			{
				if (s_Loaded.Count <= 1 && s_Loaded.Contains(data))
				{
					data.IsUnloading = false;
					Debug.LogWarning("Unloading the last loaded scene " + data.Name + ", is not supported.");
					return;
				}
				UnloadNow(data);
			});
			EngineLoop.QueueOperation(operation);
			return operation;
		}

		#endregion

		#region Internal

		/// <summary>The scene new GameObjects go to.</summary>
		internal static SceneData GetSceneForNewObjects()
		{
			return s_NewObjectsOverride ?? s_Active;
		}

		/// <summary>Looks up a live scene record by handle.</summary>
		internal static SceneData FindData(int handle)
		{
			SceneData data;
			return s_Table.TryGetValue(handle, out data) ? data : null;
		}

		/// <summary>The loaded scenes followed by the DontDestroyOnLoad scene.</summary>
		internal static List<SceneData> AllLoadedScenes()
		{
			List<SceneData> result = new List<SceneData>(s_Loaded);
			result.Add(s_DontDestroyOnLoad);
			return result;
		}

		/// <summary>Moves a root GameObject into the DontDestroyOnLoad scene.</summary>
		internal static void MoveToDontDestroyOnLoad(GameObject go)
		{
			if (go.SceneData == s_DontDestroyOnLoad)
			{
				return;
			}
			if (go.SceneData != null)
			{
				go.SceneData.Roots.Remove(go);
			}
			s_DontDestroyOnLoad.AddRoot(go);
		}

		/// <summary>Back to one empty active scene "Boot" (build index 0); events cleared.</summary>
		internal static void ResetScenes()
		{
			s_Table.Clear();
			s_Loaded.Clear();
			s_NextHandle = 0;
			s_PendingLoads = 0;
			s_NewObjectsOverride = null;
			s_DontDestroyOnLoad = NewScene("DontDestroyOnLoad", -1);
			s_Active = NewScene(k_BootSceneName, 0);
			s_Loaded.Add(s_Active);
			sceneLoaded = null;
		}

		private static AsyncOperation QueueLoad(string sceneName, int buildIndex, LoadSceneMode mode)
		{
			s_PendingLoads++;
			AsyncOperation operation = new AsyncOperation(() =>
			{
				s_PendingLoads--;
				DoLoad(sceneName, buildIndex, mode);
			});
			EngineLoop.QueueOperation(operation);
			return operation;
		}

		private static SceneData NewScene(string name, int buildIndex)
		{
			s_NextHandle++;
			SceneData data = new SceneData(s_NextHandle, name, buildIndex);
			data.IsLoaded = true;
			s_Table[data.Handle] = data;
			return data;
		}

		private static int BuildIndexOf(string sceneName)
		{
			return sceneName == k_BootSceneName ? 0 : -1;
		}

		private static void DoLoad(string sceneName, int buildIndex, LoadSceneMode mode)
		{
			SceneData loaded = NewScene(sceneName, buildIndex);
			if (mode == LoadSceneMode.Single)
			{
				s_Loaded.Add(loaded);
				s_Active = loaded;
				SceneData previousOverride = s_NewObjectsOverride;
				s_NewObjectsOverride = loaded;
				try
				{
					foreach (SceneData old in s_Loaded.ToArray())
					{
						if (old != loaded)
						{
							UnloadNow(old);
						}
					}
				}
				finally
				{
					s_NewObjectsOverride = previousOverride;
				}
				Time.MarkLevelLoaded();
			}
			else
			{
				s_Loaded.Add(loaded);
			}
			RaiseSceneLoaded(loaded, mode);
		}

		private static void UnloadNow(SceneData data)
		{
			if (!s_Table.ContainsKey(data.Handle) || data == s_DontDestroyOnLoad)
			{
				return;
			}
			foreach (GameObject root in data.Roots.ToArray())
			{
				EngineLoop.DestroyNow(root);
			}
			data.IsLoaded = false;
			s_Loaded.Remove(data);
			if (s_Active == data && s_Loaded.Count > 0)
			{
				s_Active = s_Loaded[0];
			}
			s_Table.Remove(data.Handle);
		}

		private static void RaiseSceneLoaded(SceneData data, LoadSceneMode mode)
		{
			UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
			if (handlers == null)
			{
				return;
			}
			SceneData previousOverride = s_NewObjectsOverride;
			s_NewObjectsOverride = data;
			try
			{
				foreach (UnityAction<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
				{
					try
					{
						handler(new Scene(data.Handle), mode);
					}
					catch (Exception exception)
					{
						Debug.LogException(exception);
					}
				}
			}
			finally
			{
				s_NewObjectsOverride = previousOverride;
			}
		}

		#endregion
	}
}
