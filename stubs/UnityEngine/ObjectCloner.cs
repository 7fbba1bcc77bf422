// Part of the stand-in for the Unity engine: Instantiate's deep copy of objects and hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Implements Object.Instantiate. A GameObject (or a component's GameObject) is cloned with its whole
	/// hierarchy: new GameObjects and components, field values copied (game types: Unity's serialized
	/// fields; engine types: every instance field except delegates and [NonSerialized] ones), and references
	/// to objects inside the original hierarchy pointed at their copies. The clone root is named
	/// "name(Clone)" and its components get Awake/OnEnable as if added.
	/// </summary>
	internal static class ObjectCloner
	{
		#region Fields

		private const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int k_MaxDepth = 10;

		#endregion

		#region Public API

		/// <summary>Clones <paramref name="original"/>; see the class summary.</summary>
		public static Object Clone(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation, bool worldSpace)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceComponent != null)
			{
				sourceRoot = sourceComponent.gameObject;
			}
			if (sourceRoot == null)
			{
				return CloneLoose(original);
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> sources = sourceRoot.Hierarchy(true);
			foreach (GameObject source in sources)
			{
				GameObject copy = new GameObject(source.name, source.transform.GetType(), true);
				copy.SetActiveSelfSilently(source.activeSelf);
				copy.layer = source.layer;
				copy.tag = source.tag;
				copy.transform.CopyLocalValuesFrom(source.transform);
				map[source] = copy;
				map[source.transform] = copy.transform;
			}
			for (int i = 1; i < sources.Count; i++)
			{
				Transform copyParent = (Transform)map[sources[i].transform.parent];
				((GameObject)map[sources[i]]).transform.SetParentRaw(copyParent, -1);
			}
			List<Component> sourceComponents = new List<Component>();
			foreach (GameObject source in sources)
			{
				GameObject copy = (GameObject)map[source];
				foreach (Component component in source.Components)
				{
					if (component is Transform || component.IsDestroyed)
					{
						continue;
					}
					Component clone = (Component)CreateObject(component.GetType());
					clone.Attach(copy);
					copy.Components.Add(clone);
					Behaviour behaviour = component as Behaviour;
					if (behaviour != null)
					{
						((Behaviour)clone).SetEnabledSilently(behaviour.enabled);
					}
					map[component] = clone;
					sourceComponents.Add(component);
				}
			}
			foreach (Component component in sourceComponents)
			{
				CopyFields(component, map[component], map);
			}

			GameObject root = (GameObject)map[sourceRoot];
			root.name = sourceRoot.name + "(Clone)";
			Transform rootTransform = root.transform;
			Transform sourceTransform = sourceRoot.transform;
			Vector3 sourcePosition = sourceTransform.position;
			Quaternion sourceRotation = sourceTransform.rotation;
			Vector3 sourceScale = sourceTransform.lossyScale;
			if (parent != null)
			{
				root.SceneData = parent.gameObject.SceneData;
				rootTransform.SetParentRaw(parent, -1);
			}
			else
			{
				SceneManagement.SceneManager.GetSceneForNewObjects().AddRoot(root);
			}
			if (hasPose)
			{
				rootTransform.position = position;
				rootTransform.rotation = rotation;
			}
			else if (parent == null)
			{
				rootTransform.position = sourcePosition;
				rootTransform.rotation = sourceRotation;
			}
			else if (worldSpace)
			{
				rootTransform.position = sourcePosition;
				rootTransform.rotation = sourceRotation;
				Vector3 parentScale = parent.lossyScale;
				rootTransform.localScale = new Vector3(Divide(sourceScale.x, parentScale.x), Divide(sourceScale.y, parentScale.y), Divide(sourceScale.z, parentScale.z));
			}
			EngineLoop.RefreshHierarchy(root);
			return original is GameObject ? root : map[original];
		}

		#endregion

		#region Copying

		private static Object CloneLoose(Object original)
		{
			Object copy = (Object)CreateObject(original.GetType());
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			map[original] = copy;
			CopyFields(original, copy, map);
			copy.name = original.name + "(Clone)";
			ScriptableObject scriptable = copy as ScriptableObject;
			if (scriptable != null)
			{
				scriptable.SendCreationMessages();
			}
			return copy;
		}

		private static object CreateObject(Type type)
		{
			object created = SerializationRules.CreateInstance(type);
			Object engineObject = created as Object;
			if (engineObject != null)
			{
				engineObject.EnsureInitialized();
			}
			return created;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != null && !SerializationRules.IsCoreBase(type); type = type.BaseType)
			{
				bool engine = SerializationRules.IsEngineType(type);
				foreach (FieldInfo field in type.GetFields(k_Flags))
				{
					if (!ShouldCopy(field, engine))
					{
						continue;
					}
					field.SetValue(target, CopyValue(field.GetValue(source), map, 0));
				}
			}
		}

		private static bool ShouldCopy(FieldInfo field, bool engine)
		{
			if (field.IsStatic || field.IsLiteral || (field.Attributes & FieldAttributes.NotSerialized) != 0)
			{
				return false;
			}
			if (!engine)
			{
				return SerializationRules.IsSerializedField(field);
			}
			return !IsDelegateLike(field.FieldType);
		}

		private static bool IsDelegateLike(Type type)
		{
			if (typeof(Delegate).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsArray)
			{
				return IsDelegateLike(type.GetElementType());
			}
			if (type.IsGenericType)
			{
				foreach (Type argument in type.GetGenericArguments())
				{
					if (IsDelegateLike(argument))
					{
						return true;
					}
				}
			}
			return false;
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Object engineObject = value as Object;
			if (!ReferenceEquals(engineObject, null))
			{
				Object mapped;
				return map.TryGetValue(engineObject, out mapped) ? mapped : engineObject;
			}
			Type type = value.GetType();
			// Values nested deeper than k_MaxDepth are returned as they are, so the original and
			// the clone share them from that level down. Unity instead stops copying at its
			// serialization depth limit, warns, and leaves the deeper levels unset.
			if (SerializationRules.IsSimple(type) || value is Delegate || value is Type || depth > k_MaxDepth)
			{
				return value;
			}
			if (type.IsArray)
			{
				Array array = (Array)value;
				if (array.Rank != 1)
				{
					return array.Clone();
				}
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (SerializationRules.IsList(type))
			{
				IList list = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type, list.Count);
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry entry in dictionary)
				{
					copy[CopyValue(entry.Key, map, depth + 1)] = CopyValue(entry.Value, map, depth + 1);
				}
				return copy;
			}
			bool engine = SerializationRules.IsEngineType(type);
			bool ownType = (type.Attributes & TypeAttributes.Serializable) != 0 && !(type.Namespace ?? string.Empty).StartsWith("System", StringComparison.Ordinal);
			if (!engine && !ownType)
			{
				return value;
			}
			if (type.IsValueType && engine)
			{
				return value;
			}
			object clone = CreateObject(type);
			for (Type current = type; current != null && current != typeof(object) && current != typeof(ValueType); current = current.BaseType)
			{
				bool currentEngine = SerializationRules.IsEngineType(current);
				foreach (FieldInfo field in current.GetFields(k_Flags))
				{
					if (ShouldCopy(field, currentEngine))
					{
						field.SetValue(clone, CopyValue(field.GetValue(value), map, depth + 1));
					}
				}
			}
			return clone;
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		#endregion
	}
}
