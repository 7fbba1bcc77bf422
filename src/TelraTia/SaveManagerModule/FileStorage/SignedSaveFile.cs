using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelraTia.SaveManagerModule.FileStorage
{
	/// <summary>
	/// A save file of int, float and string values, signed with a key so that a change made outside the game shows.
	/// The file holds the signature on its first line and the values, as JSON, after it.
	/// </summary>
	public class SignedSaveFile : ISaveFile
	{
		#region Private Variables
		private readonly string m_FilePath;
		private readonly byte[] m_SigningKey;
		private Hashtable m_Data = new Hashtable();
		#endregion

		#region Properties
		public string FilePath
		{
			get { return m_FilePath; }
		}

		/// <summary>
		/// False when the values last loaded do not match their signature: the file was changed outside the game or
		/// signed with another key.
		/// </summary>
		public bool IsTrusted { get; private set; } = true;
		#endregion

		#region Constructors
		/// <summary>
		/// A file at the path, signed with the key. Nothing is read until Load.
		/// </summary>
		/// <param name="filePath">The file's path</param>
		/// <param name="signingKey">The key the signature is made with</param>
		public SignedSaveFile(string filePath, string signingKey)
		{
			m_FilePath = filePath;
			m_SigningKey = Encoding.UTF8.GetBytes(signingKey);
		}
		#endregion

		#region Public Methods
		public bool ContainsKey(string key)
		{
			return m_Data.ContainsKey(key);
		}

		public float Load(string key, float defaultValue)
		{
			return m_Data[key] is float value ? value : defaultValue;
		}

		public int Load(string key, int defaultValue)
		{
			return m_Data[key] is int value ? value : defaultValue;
		}

		public string Load(string key, string defaultValue)
		{
			return m_Data[key] is string value ? value : defaultValue;
		}

		/// <summary>
		/// Reads the file; a missing file holds no values. The values are read even when they don't match the
		/// signature, and IsTrusted tells.
		/// </summary>
		public void Load()
		{
			m_Data = new Hashtable();
			IsTrusted = true;
			if (File.Exists(m_FilePath) == false)
			{
				return;
			}

			string[] lines = File.ReadAllText(m_FilePath).Split('\n', 2);
			byte[] signature = new byte[SHA256.HashSizeInBytes];
			if (lines.Length < 2 || Convert.TryFromBase64String(lines[0], signature, out int length) == false || length != signature.Length)
			{
				throw new InvalidSignatureException(m_FilePath);
			}

			IsTrusted = CryptographicOperations.FixedTimeEquals(signature, Sign(lines[1]));
			m_Data = ReadValues(lines[1]);
		}

		public void Remove(string key)
		{
			m_Data.Remove(key);
		}

		public bool Save()
		{
			string values = JsonConvert.SerializeObject(m_Data);
			Directory.CreateDirectory(Path.GetDirectoryName(m_FilePath));
			File.WriteAllText(m_FilePath, Convert.ToBase64String(Sign(values)) + "\n" + values);
			IsTrusted = true;
			return true;
		}

		public void Save(string key, object val)
		{
			m_Data[key] = val;
		}

		/// <summary>
		/// Replaces the values with those given, to be signed on the next Save.
		/// </summary>
		/// <param name="data">The values by key</param>
		public void SetSignedData(Hashtable data)
		{
			m_Data = new Hashtable(data);
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// The values of a JSON object: whole numbers as int, other numbers as float, strings as string.
		/// </summary>
		/// <param name="json">The JSON text</param>
		internal static Hashtable ReadValues(string json)
		{
			Hashtable result = new Hashtable();
			foreach (JProperty property in JObject.Parse(json).Properties())
			{
				switch (property.Value.Type)
				{
					case JTokenType.Integer:
						result[property.Name] = (int)property.Value;
						break;
					case JTokenType.Float:
						result[property.Name] = (float)property.Value;
						break;
					default:
						result[property.Name] = (string)property.Value;
						break;
				}
			}
			return result;
		}
		#endregion

		#region Private Methods
		private byte[] Sign(string values)
		{
			return HMACSHA256.HashData(m_SigningKey, Encoding.UTF8.GetBytes(values));
		}
		#endregion
	}
}
