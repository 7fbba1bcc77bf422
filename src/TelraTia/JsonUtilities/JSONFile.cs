using System.Collections;
using System.IO;

using UnityEngine;

namespace TelraTia.JsonUtilities
{
	/// <summary>
	/// The members of a JSON object read from a file or a text.
	/// </summary>
	public class JSONFile : ScriptableObject
	{
		#region Vars
		/// <summary>
		/// The members of the last object read; empty until then, or when the file was missing or held no object.
		/// </summary>
		private Hashtable m_Values = new Hashtable();
		#endregion

		#region Public properties
		/// <summary>
		/// The members of the object, each a Hashtable, ArrayList, long, double, string, bool or null.
		/// </summary>
		public Hashtable Values
		{
			get
			{
				return m_Values;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The local path of the file kept for a key, in the persistent data folder.
		/// </summary>
		/// <param name="key">The key of the file</param>
		/// <param name="includeExtension">Whether the path ends in ".json"</param>
		/// <returns>The path</returns>
		public static string DefaultPathWithKey(string key, bool includeExtension)
		{
			return Path.Combine(Application.persistentDataPath, includeExtension ? key + ".json" : key);
		}

		/// <summary>
		/// Reads the JSON object of a file. A missing file, or one that holds no JSON object, leaves the values empty.
		/// </summary>
		/// <param name="path">The path of the file</param>
		public void Initialize(string path)
		{
			InitializeWithText(File.Exists(path) ? File.ReadAllText(path) : null);
		}

		/// <summary>
		/// Reads the JSON object of a text. A text that is no JSON object leaves the values empty.
		/// </summary>
		/// <param name="json">The JSON text</param>
		internal void InitializeWithText(string json)
		{
			m_Values = json.hashtableFromJson() ?? new Hashtable();
		}

		/// <summary>
		/// The string value of a key, or the default when the key is missing.
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="defaultValue">The value when the key is missing</param>
		/// <returns>The value</returns>
		public string GetStringValue(string key, string defaultValue)
		{
			return m_Values.GetValue(key, defaultValue);
		}

		/// <summary>
		/// The values as a JSON object.
		/// </summary>
		/// <param name="prettyPrint">Whether the text is indented, one member a line</param>
		/// <returns>The JSON text</returns>
		public string ToJson(bool prettyPrint = false)
		{
			return m_Values.toJson(prettyPrint);
		}
		#endregion
	}
}
