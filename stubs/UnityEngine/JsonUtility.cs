// Part of the stand-in for the Unity engine: JSON (de)serialization with Unity's field rules.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Converts objects to and from JSON using Unity's serialization rules (public and [SerializeField]
	/// fields, nested [Serializable] classes, arrays and lists; enums as numbers; object references as
	/// {"instanceID":n}). Reading also accepts a string for an object reference (loaded as a Resources path)
	/// and enum names.
	/// </summary>
	public static class JsonUtility
	{
		#region Fields

		private const int k_MaxDepth = 10;

		#endregion

		#region Public API

		/// <summary>Serializes the object's fields to JSON.</summary>
		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		/// <summary>Serializes the object's fields to JSON, optionally indented.</summary>
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return string.Empty;
			}
			Type type = obj.GetType();
			if (SerializationRules.IsSimple(type) || type.IsArray || SerializationRules.IsList(type))
			{
				return "{}";
			}
			StringBuilder builder = new StringBuilder();
			WriteObject(builder, obj, prettyPrint, 0, 0);
			return builder.ToString();
		}

		/// <summary>Creates an object of type T from JSON.</summary>
		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		/// <summary>Creates an object of the given type from JSON.</summary>
		public static object FromJson(string json, Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			}
			if (string.IsNullOrEmpty(json))
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			object instance = SerializationRules.CreateInstance(type);
			using (JsonDocument document = Parse(json))
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
				{
					throw new ArgumentException("JSON must represent an object type.");
				}
				Populate(instance, document.RootElement, 0);
			}
			return instance;
		}

		/// <summary>Overwrites the object's fields with the values in the JSON.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null)
			{
				throw new ArgumentNullException("objectToOverwrite");
			}
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			using (JsonDocument document = Parse(json))
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
				{
					throw new ArgumentException("JSON must represent an object type.");
				}
				Populate(objectToOverwrite, document.RootElement, 0);
			}
		}

		#endregion

		#region Reading

		private static JsonDocument Parse(string json)
		{
			try
			{
				return JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			}
			catch (JsonException exception)
			{
				throw new ArgumentException("JSON parse error: " + exception.Message, exception);
			}
		}

		private static void Populate(object target, JsonElement element, int depth)
		{
			foreach (FieldInfo field in SerializationRules.GetSerializedFields(target.GetType()))
			{
				JsonElement value;
				if (element.TryGetProperty(field.Name, out value))
				{
					object current = field.GetValue(target);
					field.SetValue(target, ReadValue(value, field.FieldType, current, depth + 1));
				}
			}
		}

		private static object ReadValue(JsonElement element, Type type, object existing, int depth)
		{
			if (element.ValueKind == JsonValueKind.Null || element.ValueKind == JsonValueKind.Undefined)
			{
				return type == typeof(string) ? null : existing;
			}
			if (type == typeof(string))
			{
				return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
			}
			if (type == typeof(bool))
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.True:
						return true;
					case JsonValueKind.False:
						return false;
					case JsonValueKind.Number:
						return element.GetDouble() != 0.0;
					case JsonValueKind.String:
						bool parsed;
						return bool.TryParse(element.GetString(), out parsed) ? parsed : existing;
					default:
						return existing;
				}
			}
			if (type.IsEnum)
			{
				if (element.ValueKind == JsonValueKind.Number)
				{
					return Enum.ToObject(type, element.GetInt64());
				}
				if (element.ValueKind == JsonValueKind.String)
				{
					object parsedEnum;
					// Unity's JsonUtility reads enum fields only from numbers. This stub also
					// parses enum names, ignoring case, and keeps the field's current value when
					// the name does not match.
					return Enum.TryParse(type, element.GetString(), true, out parsedEnum) ? parsedEnum : existing;
				}
				return existing;
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				return ReadNumber(element, type, existing);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (element.ValueKind == JsonValueKind.String)
				{
					return Resources.Load(element.GetString(), type);
				}
				return existing;
			}
			if (type.IsArray)
			{
				if (element.ValueKind != JsonValueKind.Array || depth > k_MaxDepth)
				{
					return existing;
				}
				Type elementType = type.GetElementType();
				Array array = Array.CreateInstance(elementType, element.GetArrayLength());
				int index = 0;
				foreach (JsonElement item in element.EnumerateArray())
				{
					array.SetValue(ReadValue(item, elementType, DefaultOf(elementType), depth + 1), index++);
				}
				return array;
			}
			if (SerializationRules.IsList(type))
			{
				if (element.ValueKind != JsonValueKind.Array || depth > k_MaxDepth)
				{
					return existing;
				}
				Type elementType = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(ReadValue(item, elementType, DefaultOf(elementType), depth + 1));
				}
				return list;
			}
			if (element.ValueKind != JsonValueKind.Object || depth > k_MaxDepth)
			{
				return existing;
			}
			object target = existing ?? SerializationRules.CreateInstance(type);
			Populate(target, element, depth);
			return target;
		}

		private static object ReadNumber(JsonElement element, Type type, object existing)
		{
			try
			{
				if (element.ValueKind == JsonValueKind.Number)
				{
					if (type == typeof(float))
					{
						return (float)element.GetDouble();
					}
					if (type == typeof(double))
					{
						return element.GetDouble();
					}
					if (type == typeof(decimal))
					{
						return element.GetDecimal();
					}
					if (type == typeof(char))
					{
						return (char)element.GetInt32();
					}
					long integer;
					if (element.TryGetInt64(out integer))
					{
						return Convert.ChangeType(integer, type, CultureInfo.InvariantCulture);
					}
					return Convert.ChangeType(Math.Truncate(element.GetDouble()), type, CultureInfo.InvariantCulture);
				}
				if (element.ValueKind == JsonValueKind.String)
				{
					return Convert.ChangeType(element.GetString(), type, CultureInfo.InvariantCulture);
				}
				if (element.ValueKind == JsonValueKind.True || element.ValueKind == JsonValueKind.False)
				{
					return Convert.ChangeType(element.ValueKind == JsonValueKind.True ? 1 : 0, type, CultureInfo.InvariantCulture);
				}
			}
			catch (Exception exception) when (exception is FormatException || exception is OverflowException || exception is InvalidCastException)
			{
			}
			return existing;
		}

		private static object DefaultOf(Type type)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		#endregion

		#region Writing

		private static void WriteObject(StringBuilder builder, object obj, bool pretty, int indent, int depth)
		{
			builder.Append('{');
			bool first = true;
			foreach (FieldInfo field in SerializationRules.GetSerializedFields(obj.GetType()))
			{
				if (!first)
				{
					builder.Append(',');
				}
				first = false;
				NewLine(builder, pretty, indent + 1);
				WriteString(builder, field.Name);
				builder.Append(pretty ? ": " : ":");
				WriteValue(builder, field.GetValue(obj), field.FieldType, pretty, indent + 1, depth + 1);
			}
			if (!first)
			{
				NewLine(builder, pretty, indent);
			}
			builder.Append('}');
		}

		private static void WriteValue(StringBuilder builder, object value, Type type, bool pretty, int indent, int depth)
		{
			if (type == typeof(string))
			{
				WriteString(builder, (string)value ?? string.Empty);
				return;
			}
			if (type == typeof(bool))
			{
				builder.Append((bool)value ? "true" : "false");
				return;
			}
			if (type.IsEnum)
			{
				builder.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
				return;
			}
			if (type == typeof(float))
			{
				builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			if (type == typeof(double))
			{
				builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			if (type == typeof(char))
			{
				builder.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture));
				return;
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				return;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object reference = value as Object;
				int id = reference != null ? reference.GetInstanceID() : 0;
				builder.Append(pretty ? "{\"instanceID\": " : "{\"instanceID\":").Append(id.ToString(CultureInfo.InvariantCulture)).Append('}');
				return;
			}
			if (type.IsArray || SerializationRules.IsList(type))
			{
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				builder.Append('[');
				IList list = value as IList;
				if (list != null && list.Count > 0)
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (i > 0)
						{
							builder.Append(',');
						}
						NewLine(builder, pretty, indent + 1);
						WriteValue(builder, list[i], elementType, pretty, indent + 1, depth + 1);
					}
					NewLine(builder, pretty, indent);
				}
				builder.Append(']');
				return;
			}
			if (depth > k_MaxDepth)
			{
				builder.Append("{}");
				return;
			}
			WriteObject(builder, value ?? SerializationRules.CreateInstance(type), pretty, indent, depth);
		}

		private static void WriteString(StringBuilder builder, string text)
		{
			builder.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
					case '"':
						builder.Append("\\\"");
						break;
					case '\\':
						builder.Append("\\\\");
						break;
					case '\n':
						builder.Append("\\n");
						break;
					case '\r':
						builder.Append("\\r");
						break;
					case '\t':
						builder.Append("\\t");
						break;
					case '\b':
						builder.Append("\\b");
						break;
					case '\f':
						builder.Append("\\f");
						break;
					default:
						if (c < 0x20)
						{
							builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							builder.Append(c);
						}
						break;
				}
			}
			builder.Append('"');
		}

		private static void NewLine(StringBuilder builder, bool pretty, int indent)
		{
			if (pretty)
			{
				builder.Append('\n').Append(' ', indent * 4);
			}
		}

		#endregion
	}
}
