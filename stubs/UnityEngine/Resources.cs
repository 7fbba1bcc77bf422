// Part of the stand-in for the Unity engine: loads assets from the Resources folder beside the assembly.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets from the folder "Resources" beside the running assembly (AppContext.BaseDirectory).
	/// Paths have no extension. A TextAsset comes from any file path.*; a ScriptableObject type comes from
	/// path.json filled as JsonUtility would. Other asset kinds (prefabs, sprites, audio, textures) are not
	/// available and load as null. Loaded assets are cached until unloaded.
	/// </summary>
	public class Resources
	{
		#region Fields

		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, Object> s_Placed = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		#endregion

		#region Properties

		/// <summary>The folder assets are read from.</summary>
		internal static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		#endregion

		#region Load

		/// <summary>Loads the asset at the path (a TextAsset for a file), or null.</summary>
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>Loads the asset of type T at the path, or null.</summary>
		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>Loads the asset of the given type at the path, or null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null || systemTypeInstance == null)
			{
				return null;
			}
			Object placed;
			if (s_Placed.TryGetValue(path.Replace('\\', '/').Trim('/'), out placed) && systemTypeInstance.IsInstanceOfType(placed))
			{
				return placed;
			}
			string key = systemTypeInstance.FullName + "|" + path.Replace('\\', '/').Trim('/');
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached != null)
			{
				return cached;
			}
			Object loaded = LoadUncached(path.Replace('\\', '/').Trim('/'), systemTypeInstance);
			if (loaded != null)
			{
				loaded.IsAsset = true;
				s_Cache[key] = loaded;
			}
			return loaded;
		}

		/// <summary>Loads the asset on the next frame step (or at once when <see cref="ResourceRequest.asset"/> is read).</summary>
		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		/// <summary>Loads the asset of type T on the next frame step.</summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return LoadAsync(path, typeof(T));
		}

		/// <summary>Loads the asset of the given type on the next frame step.</summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest request = new ResourceRequest(path, type);
			EngineLoop.QueueOperation(request);
			return request;
		}

		#endregion

		#region Unload

		/// <summary>Forgets the cached asset (a later Load reads it again).</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			if (ReferenceEquals(assetToUnload, null))
			{
				return;
			}
			if (assetToUnload is GameObject || assetToUnload is Component)
			{
				throw new ArgumentException("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components / AssetBundles or GameManagers");
			}
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> entry in s_Cache)
			{
				if (ReferenceEquals(entry.Value, assetToUnload))
				{
					keys.Add(entry.Key);
				}
			}
			foreach (string key in keys)
			{
				s_Cache.Remove(key);
			}
		}

		/// <summary>Nothing to free in the stand-in; returns an operation that is already done.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.Complete();
			return operation;
		}

		#endregion

		#region Internal

		/// <summary>Forgets every cached and placed asset.</summary>
		internal static void Reset()
		{
			s_Cache.Clear();
			s_Placed.Clear();
		}

		/// <summary>Makes the path load the given object (see UnityHost.PlaceResource).</summary>
		internal static void Place(string path, Object asset)
		{
			s_Placed[path.Replace('\\', '/').Trim('/')] = asset;
		}

		private static Object LoadUncached(string path, Type type)
		{
			bool wantsScriptable = typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(ScriptableObject);
			bool wantsText = type.IsAssignableFrom(typeof(TextAsset));
			if (!wantsScriptable && !wantsText)
			{
				return null;
			}
			string directory = Path.GetDirectoryName(path) ?? string.Empty;
			string fileName = Path.GetFileName(path);
			string folder = FindFolder(Root, directory.Replace('\\', '/'));
			if (folder == null)
			{
				return null;
			}
			List<string> candidates = new List<string>();
			foreach (string file in Directory.GetFiles(folder))
			{
				string extension = Path.GetExtension(file);
				if (string.Equals(Path.GetFileNameWithoutExtension(file), fileName, StringComparison.OrdinalIgnoreCase)
					&& !string.Equals(extension, ".meta", StringComparison.OrdinalIgnoreCase))
				{
					candidates.Add(file);
				}
			}
			candidates.Sort(StringComparer.Ordinal);
			if (wantsScriptable)
			{
				foreach (string file in candidates)
				{
					if (string.Equals(Path.GetExtension(file), ".json", StringComparison.OrdinalIgnoreCase))
					{
						string json = File.ReadAllText(file);
						ScriptableObject asset = ScriptableObject.CreateInstance(type, instance =>
						{
							instance.name = fileName;
							JsonUtility.FromJsonOverwrite(json, instance);
						});
						return asset;
					}
				}
				return null;
			}
			if (candidates.Count == 0)
			{
				return null;
			}
			return new TextAsset(File.ReadAllBytes(candidates[0]), fileName);
		}

		private static string FindFolder(string root, string relative)
		{
			string current = root;
			if (!Directory.Exists(current))
			{
				return null;
			}
			foreach (string part in relative.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string exact = Path.Combine(current, part);
				if (Directory.Exists(exact))
				{
					current = exact;
					continue;
				}
				string match = null;
				foreach (string directory in Directory.GetDirectories(current))
				{
					if (string.Equals(Path.GetFileName(directory), part, StringComparison.OrdinalIgnoreCase))
					{
						match = directory;
						break;
					}
				}
				if (match == null)
				{
					return null;
				}
				current = match;
			}
			return current;
		}

		#endregion
	}
}
