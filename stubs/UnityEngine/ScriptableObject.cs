// Part of the stand-in for the Unity engine: data objects that live outside scenes.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A data container independent of GameObjects. Create instances with <see cref="CreateInstance{T}"/>;
	/// Awake and OnEnable are sent on creation, OnDisable and OnDestroy on destruction.
	/// </summary>
	public class ScriptableObject : Object
	{
		#region Creation

		/// <summary>Creates an instance of T.</summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		/// <summary>Creates an instance of the given ScriptableObject type.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			return CreateInstance(type, null);
		}

		/// <summary>Creates an instance of the ScriptableObject type with the given (simple or full) name.</summary>
		public static ScriptableObject CreateInstance(string className)
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type type in SafeTypes(assembly))
				{
					if ((type.Name == className || type.FullName == className) && typeof(ScriptableObject).IsAssignableFrom(type))
					{
						return CreateInstance(type);
					}
				}
			}
			Debug.LogWarning("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}

		/// <summary>Creates an instance, lets <paramref name="fill"/> set its data, then sends Awake and OnEnable.</summary>
		internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Instance of " + type + " couldn't be created: it is not a non-abstract ScriptableObject type.");
				return null;
			}
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			if (fill != null)
			{
				fill(instance);
			}
			instance.SendCreationMessages();
			return instance;
		}

		/// <summary>Sends Awake then OnEnable.</summary>
		internal void SendCreationMessages()
		{
			MessageCache.Send(this, "Awake");
			if (!IsDestroyed)
			{
				MessageCache.Send(this, "OnEnable");
			}
		}

		private static Type[] SafeTypes(System.Reflection.Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (System.Reflection.ReflectionTypeLoadException exception)
			{
				return Array.FindAll(exception.Types, t => t != null);
			}
		}

		#endregion
	}
}
