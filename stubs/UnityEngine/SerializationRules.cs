// Part of the stand-in for the Unity engine: Unity's rules for which fields are serialized.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unity's field serialization rules, shared by Instantiate and JsonUtility: public or [SerializeField]
	/// instance fields, not static, const, readonly or [NonSerialized], of a serializable type (primitive,
	/// enum, string, UnityEngine.Object reference, engine struct, [Serializable] class or struct, or a
	/// one-dimensional array / List&lt;T&gt; of those). Base-class fields come first.
	/// </summary>
	internal static class SerializationRules
	{
		#region Fields

		private const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, List<FieldInfo>> s_SerializedFields = new Dictionary<Type, List<FieldInfo>>();

		#endregion

		#region Public API

		/// <summary>Is the type declared by the stand-in engine itself?</summary>
		public static bool IsEngineType(Type type)
		{
			return type.Assembly == typeof(Object).Assembly;
		}

		/// <summary>Engine base classes whose own bookkeeping fields are never serialized or copied.</summary>
		public static bool IsCoreBase(Type type)
		{
			return type == typeof(object) || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
				|| type == typeof(MonoBehaviour) || type == typeof(ScriptableObject) || type == typeof(Transform)
				|| type == typeof(RectTransform) || type == typeof(GameObject) || type == typeof(ValueType);
		}

		/// <summary>The serialized fields of a type, base classes first.</summary>
		public static List<FieldInfo> GetSerializedFields(Type type)
		{
			List<FieldInfo> fields;
			if (s_SerializedFields.TryGetValue(type, out fields))
			{
				return fields;
			}
			List<Type> chain = new List<Type>();
			for (Type current = type; current != null && !IsCoreBase(current); current = current.BaseType)
			{
				chain.Insert(0, current);
			}
			fields = new List<FieldInfo>();
			foreach (Type current in chain)
			{
				foreach (FieldInfo field in current.GetFields(k_Flags))
				{
					if (IsSerializedField(field))
					{
						fields.Add(field);
					}
				}
			}
			s_SerializedFields[type] = fields;
			return fields;
		}

		/// <summary>Would Unity serialize this field?</summary>
		public static bool IsSerializedField(FieldInfo field)
		{
			if (field.IsStatic || field.IsLiteral || field.IsInitOnly || (field.Attributes & FieldAttributes.NotSerialized) != 0)
			{
				return false;
			}
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
			{
				return false;
			}
			return IsSerializableType(field.FieldType, true);
		}

		/// <summary>Can a field of this type be serialized?</summary>
		public static bool IsSerializableType(Type type, bool allowCollections)
		{
			if (IsSimple(type) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsArray)
			{
				return allowCollections && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
			}
			if (IsList(type))
			{
				return allowCollections && IsSerializableType(type.GetGenericArguments()[0], false);
			}
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsGenericTypeDefinition || type.IsPointer)
			{
				return false;
			}
			if (type.IsValueType && IsEngineType(type))
			{
				return true;
			}
			return (type.Attributes & TypeAttributes.Serializable) != 0 && !(type.Namespace ?? string.Empty).StartsWith("System", StringComparison.Ordinal);
		}

		/// <summary>Primitive, enum, string or decimal.</summary>
		public static bool IsSimple(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);
		}

		/// <summary>Is the type a List&lt;T&gt;?</summary>
		public static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		/// <summary>Creates an instance with its constructor when there is a parameterless one.</summary>
		public static object CreateInstance(Type type)
		{
			if (type.IsValueType)
			{
				return Activator.CreateInstance(type);
			}
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		#endregion
	}
}
