// Part of the stand-in for the Unity engine: base class of every engine object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base class for all objects the engine can reference. A destroyed object compares equal to
	/// null, exactly as in Unity.
	/// </summary>
	public class Object
	{
		#region Fields

		private static int s_NextInstanceId = 1;

		private int m_InstanceId;
		private string m_Name = string.Empty;
		private bool m_Destroyed;
		private bool m_DestroyScheduled;
		private bool m_IsAsset;

		#endregion

		#region Construction

		/// <summary>Creates the object, gives it an instance id and registers it with the engine.</summary>
		public Object()
		{
			m_InstanceId = s_NextInstanceId++;
			ObjectRegistry.Register(this);
		}

		#endregion

		#region Properties

		/// <summary>The name of the object. Components share the name of their GameObject.</summary>
		public string name
		{
			get { return GetNameInternal(); }
			set { SetNameInternal(value); }
		}

		/// <summary>True once the object has really been destroyed.</summary>
		internal bool IsDestroyed
		{
			get { return m_Destroyed; }
		}

		/// <summary>True once Destroy has been called for the object (destruction may still be pending).</summary>
		internal bool IsDestroyScheduled
		{
			get { return m_DestroyScheduled; }
			set { m_DestroyScheduled = value; }
		}

		/// <summary>True for objects loaded as assets (Resources); the Find functions skip them.</summary>
		internal bool IsAsset
		{
			get { return m_IsAsset; }
			set { m_IsAsset = value; }
		}

		#endregion

		#region Public API

		/// <summary>Returns the unique instance id of the object.</summary>
		public int GetInstanceID()
		{
			return m_InstanceId;
		}

		/// <summary>Returns "name (Full.Type.Name)" like Unity.</summary>
		public override string ToString()
		{
			if (m_Destroyed)
			{
				return "null";
			}
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>Unity equality: a destroyed object equals null.</summary>
		public override bool Equals(object other)
		{
			if (!ReferenceEquals(other, null) && !(other is Object))
			{
				return false;
			}
			return CompareBaseObjects(this, other as Object);
		}

		/// <summary>Hash code from the instance id.</summary>
		public override int GetHashCode()
		{
			return m_InstanceId;
		}

		/// <summary>Does the object exist (not null and not destroyed)?</summary>
		public static implicit operator bool(Object exists)
		{
			return !CompareBaseObjects(exists, null);
		}

		/// <summary>Compares two objects; destroyed objects equal null.</summary>
		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		/// <summary>Compares two objects; destroyed objects equal null.</summary>
		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		#endregion

		#region Instantiate

		/// <summary>Clones the object (a GameObject or Component clones its whole hierarchy).</summary>
		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Clone(original, null, false, Vector3.zero, Quaternion.identity, true);
		}

		/// <summary>Clones the object under the given parent, keeping its local values.</summary>
		public static Object Instantiate(Object original, Transform parent)
		{
			return Instantiate(original, parent, false);
		}

		/// <summary>Clones the object under the given parent.</summary>
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return ObjectCloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity, instantiateInWorldSpace);
		}

		/// <summary>Clones the object at the given world position and rotation.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCloner.Clone(original, null, true, position, rotation, true);
		}

		/// <summary>Clones the object under the parent at the given world position and rotation.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return ObjectCloner.Clone(original, parent, true, position, rotation, true);
		}

		/// <summary>Clones the object.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		/// <summary>Clones the object under the given parent, keeping its local values.</summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent, false);
		}

		/// <summary>Clones the object under the given parent.</summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		/// <summary>Clones the object at the given world position and rotation.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		/// <summary>Clones the object under the parent at the given world position and rotation.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		#endregion

		#region Destroy

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Destroys the object after <paramref name="t"/> seconds of scaled time (at the end of that frame).</summary>
		public static void Destroy(Object obj, float t)
		{
			if (obj == null)
			{
				return;
			}
			EngineLoop.ScheduleDestroy(obj, t);
		}

		/// <summary>Keeps the root GameObject (of the object) alive when scenes are unloaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if (target == null)
			{
				return;
			}
			GameObject gameObject = target as GameObject;
			Component component = target as Component;
			if (component != null)
			{
				gameObject = component.gameObject;
			}
			if (gameObject == null)
			{
				// Assets are never unloaded with scenes.
				return;
			}
			if (gameObject.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			SceneManagement.SceneManager.MoveToDontDestroyOnLoad(gameObject);
		}

		#endregion

		#region Find

		/// <summary>Returns the first active loaded object of the given type, or null.</summary>
		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = ObjectRegistry.FindObjects(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		/// <summary>Returns the first active loaded object of type T, or null.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>Returns every active loaded object of the given type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = ObjectRegistry.FindObjects(type, false);
			Array result = Array.CreateInstance(type != null && typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		/// <summary>Returns every active loaded object of type T.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> found = ObjectRegistry.FindObjects(typeof(T), false);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}

		#endregion

		#region Internal

		/// <summary>Gets the name; components override to use their GameObject's name.</summary>
		internal virtual string GetNameInternal()
		{
			return m_Name;
		}

		/// <summary>Sets the name; components override to use their GameObject's name.</summary>
		internal virtual void SetNameInternal(string value)
		{
			m_Name = value ?? string.Empty;
		}

		/// <summary>Gives an object created without its constructor an id and registers it.</summary>
		internal void EnsureInitialized()
		{
			if (m_InstanceId == 0)
			{
				m_InstanceId = s_NextInstanceId++;
				m_Name = string.Empty;
				ObjectRegistry.Register(this);
			}
		}

		/// <summary>Marks the object as destroyed and drops it from the registry.</summary>
		internal void MarkDestroyed()
		{
			m_Destroyed = true;
			m_DestroyScheduled = true;
			ObjectRegistry.Unregister(this);
		}

		private static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lhsNull = ReferenceEquals(lhs, null) || lhs.m_Destroyed;
			bool rhsNull = ReferenceEquals(rhs, null) || rhs.m_Destroyed;
			if (lhsNull && rhsNull)
			{
				return true;
			}
			if (lhsNull || rhsNull)
			{
				return false;
			}
			return ReferenceEquals(lhs, rhs);
		}

		#endregion
	}
}
