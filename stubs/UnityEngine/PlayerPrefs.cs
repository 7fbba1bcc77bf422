// Part of the stand-in for the Unity engine: key/value preferences persisted as JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Stores int, float and string preferences in "PlayerPrefs.json" under
	/// Application.persistentDataPath. Loaded lazily; written on every set, delete and Save.
	/// </summary>
	public class PlayerPrefs
	{
		#region Fields

		private const string k_FileName = "PlayerPrefs.json";
		private static Dictionary<string, object> s_Values;
		private static string s_LoadedFrom;

		#endregion

		#region Set

		/// <summary>Sets an int preference.</summary>
		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		/// <summary>Sets a float preference.</summary>
		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		/// <summary>Sets a string preference.</summary>
		public static void SetString(string key, string value)
		{
			Set(key, value ?? string.Empty);
		}

		#endregion

		#region Get

		/// <summary>Returns the int preference, or 0.</summary>
		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		/// <summary>Returns the int preference, or the default when missing or of another type.</summary>
		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int number ? number : defaultValue;
		}

		/// <summary>Returns the float preference, or 0.</summary>
		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		/// <summary>Returns the float preference, or the default when missing or of another type.</summary>
		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float number ? number : defaultValue;
		}

		/// <summary>Returns the string preference, or "".</summary>
		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		/// <summary>Returns the string preference, or the default when missing or of another type.</summary>
		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string text ? text : defaultValue;
		}

		/// <summary>Does the key exist?</summary>
		public static bool HasKey(string key)
		{
			return key != null && Values.ContainsKey(key);
		}

		#endregion

		#region Delete and save

		/// <summary>Removes the key.</summary>
		public static void DeleteKey(string key)
		{
			if (key != null && Values.Remove(key))
			{
				Save();
			}
		}

		/// <summary>Removes every key.</summary>
		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		/// <summary>Writes the preferences to disk.</summary>
		public static void Save()
		{
			Dictionary<string, object> values = Values;
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
				{
					writer.WriteStartObject();
					foreach (KeyValuePair<string, object> entry in values)
					{
						writer.WriteStartObject(entry.Key);
						if (entry.Value is int integer)
						{
							writer.WriteString("type", "int");
							writer.WriteNumber("value", integer);
						}
						else if (entry.Value is float number)
						{
							writer.WriteString("type", "float");
							writer.WriteString("value", number.ToString("R", CultureInfo.InvariantCulture));
						}
						else
						{
							writer.WriteString("type", "string");
							writer.WriteString("value", (string)entry.Value);
						}
						writer.WriteEndObject();
					}
					writer.WriteEndObject();
				}
				File.WriteAllBytes(FilePath, stream.ToArray());
			}
		}

		#endregion

		#region Internal

		/// <summary>Drops the in-memory copy; the file is read again on next use.</summary>
		internal static void Reset()
		{
			s_Values = null;
			s_LoadedFrom = null;
		}

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, k_FileName); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = Load(path);
					s_LoadedFrom = path;
				}
				return s_Values;
			}
		}

		private static void Set(string key, object value)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			Values[key] = value;
			Save();
		}

		private static Dictionary<string, object> Load(string path)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(path))
			{
				return values;
			}
			try
			{
				using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
				{
					foreach (JsonProperty property in document.RootElement.EnumerateObject())
					{
						string type = property.Value.GetProperty("type").GetString();
						JsonElement value = property.Value.GetProperty("value");
						if (type == "int")
						{
							values[property.Name] = value.GetInt32();
						}
						else if (type == "float")
						{
							values[property.Name] = float.Parse(value.GetString(), CultureInfo.InvariantCulture);
						}
						else
						{
							values[property.Name] = value.GetString();
						}
					}
				}
			}
			catch (Exception exception) when (exception is JsonException || exception is InvalidOperationException || exception is KeyNotFoundException || exception is FormatException)
			{
				Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + exception.Message);
			}
			return values;
		}

		#endregion
	}
}
