// Part of the stand-in for the Unity engine: base class of everything attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base class for everything attached to a GameObject. Create components with
	/// <see cref="GameObject.AddComponent(Type)"/>, never with new.
	/// </summary>
	public class Component : Object
	{
		#region Fields

		private GameObject m_GameObject;
		private bool m_Awoken;
		private bool m_EnableCalled;
		private bool m_Started;

		#endregion

		#region Properties

		/// <summary>The GameObject this component is attached to.</summary>
		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		/// <summary>The Transform of the GameObject this component is attached to.</summary>
		public Transform transform
		{
			get { return m_GameObject != null ? m_GameObject.transform : null; }
		}

		/// <summary>The tag of the GameObject.</summary>
		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		/// <summary>Has Awake (the engine's wake-up) run for this component?</summary>
		internal bool Awoken
		{
			get { return m_Awoken; }
			set { m_Awoken = value; }
		}

		/// <summary>Has OnEnable run without a matching OnDisable yet?</summary>
		internal bool EnableCalled
		{
			get { return m_EnableCalled; }
			set { m_EnableCalled = value; }
		}

		/// <summary>Has Start run?</summary>
		internal bool Started
		{
			get { return m_Started; }
			set { m_Started = value; }
		}

		/// <summary>Whether the component itself counts as enabled for the lifecycle (Behaviour overrides).</summary>
		internal virtual bool LifecycleEnabled
		{
			get { return true; }
		}

		#endregion

		#region Public API

		/// <summary>Does the GameObject have the given tag?</summary>
		public bool CompareTag(string tag)
		{
			return m_GameObject.CompareTag(tag);
		}

		/// <summary>Returns the first component of type T on the GameObject, or null.</summary>
		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		/// <summary>Returns the first component of the given type on the GameObject, or null.</summary>
		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		/// <summary>Returns the first component whose type has the given name, or null.</summary>
		public Component GetComponent(string type)
		{
			return m_GameObject.GetComponent(type);
		}

		/// <summary>Returns all components of type T on the GameObject.</summary>
		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		/// <summary>Fills <paramref name="results"/> with all components of type T on the GameObject.</summary>
		public void GetComponents<T>(List<T> results)
		{
			m_GameObject.GetComponents(results);
		}

		/// <summary>Returns all components of the given type on the GameObject.</summary>
		public Component[] GetComponents(Type type)
		{
			return m_GameObject.GetComponents(type);
		}

		/// <summary>Returns the first T on the GameObject or its children (active ones only).</summary>
		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>(false);
		}

		/// <summary>Returns the first T on the GameObject or its children.</summary>
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		/// <summary>Returns the first component of the given type on the GameObject or its children.</summary>
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return m_GameObject.GetComponentInChildren(type, includeInactive);
		}

		/// <summary>Returns every T on the GameObject and its children (active ones only).</summary>
		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		/// <summary>Returns every T on the GameObject and its children.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		/// <summary>Fills <paramref name="results"/> with every T on the GameObject and its children.</summary>
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			m_GameObject.GetComponentsInChildren(includeInactive, results);
		}

		/// <summary>Returns every component of the given type on the GameObject and its children.</summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren(type, includeInactive);
		}

		/// <summary>Returns the first T on the GameObject or its parents (active ones only).</summary>
		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>(false);
		}

		/// <summary>Returns the first T on the GameObject or its parents.</summary>
		public T GetComponentInParent<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentInParent<T>(includeInactive);
		}

		/// <summary>Returns the first component of the given type on the GameObject or its parents.</summary>
		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			return m_GameObject.GetComponentInParent(type, includeInactive);
		}

		/// <summary>Returns every T on the GameObject and its parents.</summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInParent<T>(includeInactive);
		}

		#endregion

		#region Engine hooks

		/// <summary>Attaches the component to its GameObject (once, at creation).</summary>
		internal void Attach(GameObject owner)
		{
			m_GameObject = owner;
		}

		/// <summary>Called once when the component wakes up (its GameObject is active).</summary>
		internal virtual void EngineAwake()
		{
		}

		/// <summary>Called when the component becomes enabled and active.</summary>
		internal virtual void EngineOnEnable()
		{
		}

		/// <summary>Called when the component stops being enabled and active.</summary>
		internal virtual void EngineOnDisable()
		{
		}

		/// <summary>Does the engine step this component (its EngineUpdate) each frame while it is enabled?</summary>
		internal virtual bool Ticks
		{
			get { return false; }
		}

		/// <summary>Called each frame after Update, while enabled, for the engine's own components that tick.</summary>
		internal virtual void EngineUpdate()
		{
		}

		/// <summary>Called when an awoken component is destroyed.</summary>
		internal virtual void EngineOnDestroy()
		{
		}

		/// <summary>Components share the name of their GameObject.</summary>
		internal override string GetNameInternal()
		{
			return m_GameObject != null ? m_GameObject.name : base.GetNameInternal();
		}

		/// <summary>Components share the name of their GameObject.</summary>
		internal override void SetNameInternal(string value)
		{
			if (m_GameObject != null)
			{
				m_GameObject.name = value;
			}
			else
			{
				base.SetNameInternal(value);
			}
		}

		#endregion
	}
}
