using System;
using CloudSave;
using Newtonsoft.Json.Linq;

namespace TelraTia.CloudStorage
{
	/// <summary>
	/// int, float and string values kept in the player's cloud save, so they follow the player to other devices. Values
	/// are saved and loaded here and exchanged with the cloud on Sync, where the later value of each key wins.
	/// </summary>
	public class CloudStorage
	{
		#region Constants
		private const string SAVED_GAME_NAME = "CloudStorage.json";
		private const string VALUE = "value";
		private const string TIME = "time";
		#endregion

		#region Private Variables
		/// <summary>
		/// By key: the value and the UTC time (ticks) it was saved at.
		/// </summary>
		private JObject m_Values = new JObject();
		private bool m_Changed;
		#endregion

		#region Public Methods
		/// <summary>
		/// Takes the values that the cloud holds.
		/// </summary>
		public void Init()
		{
			m_Values = ReadCloud();
			m_Changed = false;
		}

		/// <summary>
		/// Takes each value that the cloud holds from a later time than the one here, and writes the values back to
		/// the cloud when some were saved here since the last Sync.
		/// </summary>
		public void Sync()
		{
			foreach (JProperty cloudValue in ReadCloud().Properties())
			{
				JToken localValue = m_Values[cloudValue.Name];
				if (localValue == null || (long)cloudValue.Value[TIME] > (long)localValue[TIME])
				{
					m_Values[cloudValue.Name] = cloudValue.Value;
				}
			}

			if (m_Changed)
			{
				CloudSaveStore.Write(SAVED_GAME_NAME, m_Values.ToString());
				m_Changed = false;
			}
		}

		public void Save(string key, int val)
		{
			SaveValue(key, new JValue(val));
		}

		public void Save(string key, float val)
		{
			SaveValue(key, new JValue(val));
		}

		public void Save(string key, string val)
		{
			SaveValue(key, new JValue(val));
		}

		/// <summary>
		/// The int value of the key, or the default when it holds none.
		/// </summary>
		public int Load(string key, int defaultValue)
		{
			JToken value = GetValue(key, JTokenType.Integer);
			return value != null ? (int)value : defaultValue;
		}

		/// <summary>
		/// The float value of the key, or the default when it holds none.
		/// </summary>
		public float Load(string key, float defaultValue)
		{
			JToken value = GetValue(key, JTokenType.Float);
			return value != null ? (float)value : defaultValue;
		}

		/// <summary>
		/// The string value of the key, or the default when it holds none.
		/// </summary>
		public string Load(string key, string defaultValue)
		{
			JToken value = GetValue(key, JTokenType.String);
			return value != null ? (string)value : defaultValue;
		}

		/// <summary>
		/// Deletes the values, here and in the cloud.
		/// </summary>
		public void ClearCloudAccount()
		{
			CloudSaveStore.Delete(SAVED_GAME_NAME);
			m_Values = new JObject();
			m_Changed = false;
		}
		#endregion

		#region Private Methods
		private static JObject ReadCloud()
		{
			string data = CloudSaveStore.Read(SAVED_GAME_NAME);
			return data != null ? JObject.Parse(data) : new JObject();
		}

		private void SaveValue(string key, JValue value)
		{
			m_Values[key] = new JObject { { VALUE, value }, { TIME, DateTime.UtcNow.Ticks } };
			m_Changed = true;
		}

		private JToken GetValue(string key, JTokenType type)
		{
			JToken value = m_Values[key]?[VALUE];
			return value != null && value.Type == type ? value : null;
		}
		#endregion
	}
}
