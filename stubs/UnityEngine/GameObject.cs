// Part of the stand-in for the Unity engine: the GameObject, holder of a Transform and components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Base class for all entities in scenes. Always has a Transform (or RectTransform) as first component.
	/// </summary>
	public sealed class GameObject : Object
	{
		#region Fields

		private Transform m_Transform;
		private readonly List<Component> m_Components = new List<Component>();
		private bool m_ActiveSelf = true;
		private int m_Layer;
		private string m_Tag = "Untagged";
		private SceneData m_Scene;

		#endregion

		#region Construction

		/// <summary>Creates a GameObject named "New Game Object" in the active scene.</summary>
		public GameObject() : this("New Game Object")
		{
		}

		/// <summary>Creates a GameObject with the given name in the active scene.</summary>
		public GameObject(string name) : this(name, new Type[0])
		{
		}

		/// <summary>Creates a GameObject with the given name and components in the active scene.</summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool wantsRect = false;
			if (components != null)
			{
				foreach (Type type in components)
				{
					if (type == typeof(RectTransform))
					{
						wantsRect = true;
					}
				}
			}
			CreateTransform(wantsRect ? typeof(RectTransform) : typeof(Transform));
			SceneManager.GetSceneForNewObjects().AddRoot(this);
			if (components != null)
			{
				foreach (Type type in components)
				{
					if (type != typeof(Transform) && type != typeof(RectTransform))
					{
						AddComponent(type);
					}
				}
			}
		}

		/// <summary>Creates a detached GameObject for cloning: no scene, no lifecycle.</summary>
		internal GameObject(string name, Type transformType, bool forClone)
		{
			this.name = name;
			CreateTransform(transformType);
		}

		#endregion

		#region Properties

		/// <summary>The Transform attached to this GameObject.</summary>
		public Transform transform
		{
			get { return m_Transform; }
		}

		/// <summary>This GameObject.</summary>
		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>The local active state of this GameObject.</summary>
		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		/// <summary>Is the GameObject active in the scene (itself and all its parents active)?</summary>
		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || IsDestroyed)
				{
					return false;
				}
				Transform parent = m_Transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>The layer the GameObject is in (0..31).</summary>
		public int layer
		{
			get { return m_Layer; }
			set { m_Layer = value; }
		}

		/// <summary>The tag of this GameObject.</summary>
		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		/// <summary>The scene the GameObject is part of.</summary>
		public Scene scene
		{
			get { return m_Scene != null ? new Scene(m_Scene.Handle) : default(Scene); }
		}

		/// <summary>The components, Transform first (live list).</summary>
		internal List<Component> Components
		{
			get { return m_Components; }
		}

		/// <summary>The scene record the GameObject belongs to.</summary>
		internal SceneData SceneData
		{
			get { return m_Scene; }
			set { m_Scene = value; }
		}

		#endregion

		#region Activation

		/// <summary>Activates or deactivates the GameObject; runs Awake/OnEnable/OnDisable as Unity does.</summary>
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || IsDestroyed)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			if (wasActive != activeInHierarchy)
			{
				EngineLoop.RefreshHierarchy(this);
			}
		}

		/// <summary>Does the GameObject have the given tag?</summary>
		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		#endregion

		#region Components

		/// <summary>Adds a component of type T.</summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component of the given type; Awake/OnEnable run at once if the GameObject is active.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: invalid component type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform))
			{
				return m_Transform;
			}
			if (componentType == typeof(RectTransform))
			{
				if (!(m_Transform is RectTransform))
				{
					ReplaceTransform(typeof(RectTransform));
				}
				return m_Transform;
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.Attach(this);
			m_Components.Add(component);
			EngineLoop.RefreshComponent(component);
			return component;
		}

		/// <summary>Returns the first component of type T, or null.</summary>
		public T GetComponent<T>()
		{
			foreach (Component component in m_Components)
			{
				if (component is T match && !component.IsDestroyed)
				{
					return match;
				}
			}
			return default(T);
		}

		/// <summary>Returns the first component of the given type, or null.</summary>
		public Component GetComponent(Type type)
		{
			foreach (Component component in m_Components)
			{
				if (type.IsInstanceOfType(component) && !component.IsDestroyed)
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>Returns the first component whose type has the given name, or null.</summary>
		public Component GetComponent(string type)
		{
			foreach (Component component in m_Components)
			{
				for (Type t = component.GetType(); t != null; t = t.BaseType)
				{
					if (t.Name == type && !component.IsDestroyed)
					{
						return component;
					}
				}
			}
			return null;
		}

		/// <summary>Returns all components of type T.</summary>
		public T[] GetComponents<T>()
		{
			List<T> results = new List<T>();
			GetComponents(results);
			return results.ToArray();
		}

		/// <summary>Fills <paramref name="results"/> with all components of type T.</summary>
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component component in m_Components)
			{
				if (component is T match && !component.IsDestroyed)
				{
					results.Add(match);
				}
			}
		}

		/// <summary>Returns all components of the given type.</summary>
		public Component[] GetComponents(Type type)
		{
			List<Component> results = new List<Component>();
			foreach (Component component in m_Components)
			{
				if (type.IsInstanceOfType(component) && !component.IsDestroyed)
				{
					results.Add(component);
				}
			}
			return results.ToArray();
		}

		/// <summary>Returns the first T on this GameObject or its children, depth first (active ones only).</summary>
		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		/// <summary>Returns the first T on this GameObject or its children, depth first.</summary>
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (GameObject gameObject in Hierarchy(includeInactive))
			{
				T found = gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>Returns the first component of the given type on this GameObject or its children.</summary>
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			foreach (GameObject gameObject in Hierarchy(includeInactive))
			{
				Component found = gameObject.GetComponent(type);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>Returns every T on this GameObject and its children (active ones only).</summary>
		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		/// <summary>Returns every T on this GameObject and its children.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> results = new List<T>();
			GetComponentsInChildren(includeInactive, results);
			return results.ToArray();
		}

		/// <summary>Fills <paramref name="results"/> with every T on this GameObject and its children.</summary>
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (GameObject gameObject in Hierarchy(includeInactive))
			{
				foreach (Component component in gameObject.m_Components)
				{
					if (component is T match && !component.IsDestroyed)
					{
						results.Add(match);
					}
				}
			}
		}

		/// <summary>Returns every component of the given type on this GameObject and its children.</summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> results = new List<Component>();
			foreach (GameObject gameObject in Hierarchy(includeInactive))
			{
				results.AddRange(gameObject.GetComponents(type));
			}
			return results.ToArray();
		}

		/// <summary>Returns the first T on this GameObject or its parents (active ones only).</summary>
		public T GetComponentInParent<T>()
		{
			return GetComponentInParent<T>(false);
		}

		/// <summary>Returns the first T on this GameObject or its parents.</summary>
		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (Transform current = m_Transform; current != null; current = current.parent)
			{
				if (includeInactive || current.gameObject.activeInHierarchy)
				{
					T found = current.gameObject.GetComponent<T>();
					if (found != null)
					{
						return found;
					}
				}
			}
			return default(T);
		}

		/// <summary>Returns the first component of the given type on this GameObject or its parents.</summary>
		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			for (Transform current = m_Transform; current != null; current = current.parent)
			{
				if (includeInactive || current.gameObject.activeInHierarchy)
				{
					Component found = current.gameObject.GetComponent(type);
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		/// <summary>Returns every T on this GameObject and its parents.</summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> results = new List<T>();
			for (Transform current = m_Transform; current != null; current = current.parent)
			{
				if (includeInactive || current.gameObject.activeInHierarchy)
				{
					results.AddRange(current.gameObject.GetComponents<T>());
				}
			}
			return results.ToArray();
		}

		#endregion

		#region Find

		/// <summary>Finds an active GameObject by name, or by path when the name contains '/'.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool rooted = name.StartsWith("/", StringComparison.Ordinal);
			string[] parts = name.Trim('/').Split('/');
			foreach (SceneData scene in SceneManager.AllLoadedScenes())
			{
				foreach (GameObject root in scene.Roots.ToArray())
				{
					foreach (GameObject candidate in root.Hierarchy(false))
					{
						if (candidate.name == parts[parts.Length - 1] && MatchesPath(candidate, parts, rooted))
						{
							return candidate;
						}
					}
				}
			}
			return null;
		}

		#endregion

		#region Messages

		/// <summary>
		/// Calls the method of that name, with the value, on each script of this GameObject that has one (a native
		/// plugin's UnitySendMessage arrives this way).
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component component in m_Components.ToArray())
			{
				if (component is MonoBehaviour && !component.IsDestroyed)
				{
					MessageCache.Send(component, methodName, value);
				}
			}
		}

		#endregion

		#region Internal

		/// <summary>This GameObject and all its descendants, parent first (optionally only active ones).</summary>
		internal List<GameObject> Hierarchy(bool includeInactive)
		{
			List<GameObject> results = new List<GameObject>();
			CollectHierarchy(results, includeInactive);
			return results;
		}

		/// <summary>Places this GameObject (and its subtree) in the given scene record.</summary>
		internal void SetSceneRecursive(SceneData scene)
		{
			m_Scene = scene;
			for (int i = 0; i < m_Transform.childCount; i++)
			{
				m_Transform.GetChild(i).gameObject.SetSceneRecursive(scene);
			}
		}

		/// <summary>Sets the local active flag without any lifecycle (used by cloning).</summary>
		internal void SetActiveSelfSilently(bool value)
		{
			m_ActiveSelf = value;
		}

		private void CollectHierarchy(List<GameObject> results, bool includeInactive)
		{
			if (IsDestroyed || (!includeInactive && !activeInHierarchy))
			{
				return;
			}
			results.Add(this);
			for (int i = 0; i < m_Transform.childCount; i++)
			{
				m_Transform.GetChild(i).gameObject.CollectHierarchy(results, includeInactive);
			}
		}

		private static bool MatchesPath(GameObject candidate, string[] parts, bool rooted)
		{
			Transform current = candidate.transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (current == null || current.name != parts[i])
				{
					return false;
				}
				current = current.parent;
			}
			return !rooted || current == null;
		}

		private void CreateTransform(Type transformType)
		{
			m_Transform = (Transform)Activator.CreateInstance(transformType, true);
			m_Transform.Attach(this);
			m_Components.Insert(0, m_Transform);
		}

		private void ReplaceTransform(Type transformType)
		{
			Transform old = m_Transform;
			Transform replacement = (Transform)Activator.CreateInstance(transformType, true);
			replacement.Attach(this);
			replacement.TakeOver(old);
			m_Transform = replacement;
			m_Components[m_Components.IndexOf(old)] = replacement;
			old.MarkDestroyed();
		}

		#endregion
	}
}
