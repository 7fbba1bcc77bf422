// Part of the stand-in for the Unity engine: tracks live objects for the Find functions and for resets.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the live objects that are neither GameObjects nor components (those live in scenes), and
	/// answers FindObject(s)OfType.
	/// </summary>
	internal static class ObjectRegistry
	{
		#region Fields

		private static readonly SortedDictionary<int, Object> s_Loose = new SortedDictionary<int, Object>();

		#endregion

		#region Registration

		/// <summary>Registers a new object.</summary>
		public static void Register(Object obj)
		{
			if (obj is GameObject || obj is Component)
			{
				return;
			}
			s_Loose[obj.GetInstanceID()] = obj;
		}

		/// <summary>Forgets a destroyed object.</summary>
		public static void Unregister(Object obj)
		{
			s_Loose.Remove(obj.GetInstanceID());
		}

		/// <summary>Every live object that is not a GameObject or component.</summary>
		public static List<Object> AllLoose()
		{
			return new List<Object>(s_Loose.Values);
		}

		/// <summary>Forgets every object.</summary>
		public static void Clear()
		{
			s_Loose.Clear();
		}

		#endregion

		#region Find

		/// <summary>
		/// Active GameObjects/components of the type in loaded scenes (and DontDestroyOnLoad), then live
		/// non-asset objects of the type.
		/// </summary>
		public static List<Object> FindObjects(Type type, bool firstOnly)
		{
			List<Object> results = new List<Object>();
			if (type == null)
			{
				return results;
			}
			bool wantGameObjects = type.IsAssignableFrom(typeof(GameObject));
			foreach (SceneData scene in SceneManager.AllLoadedScenes())
			{
				foreach (GameObject root in scene.Roots.ToArray())
				{
					foreach (GameObject gameObject in root.Hierarchy(false))
					{
						if (wantGameObjects)
						{
							results.Add(gameObject);
						}
						foreach (Component component in gameObject.Components)
						{
							if (type.IsInstanceOfType(component) && !component.IsDestroyed)
							{
								results.Add(component);
							}
						}
						if (firstOnly && results.Count > 0)
						{
							return results;
						}
					}
				}
			}
			foreach (Object obj in s_Loose.Values)
			{
				if (type.IsInstanceOfType(obj) && !obj.IsDestroyed && !obj.IsAsset)
				{
					results.Add(obj);
					if (firstOnly)
					{
						return results;
					}
				}
			}
			return results;
		}

		#endregion
	}
}
