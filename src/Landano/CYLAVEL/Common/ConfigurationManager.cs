using System.Collections;

using SwrveUnity;

using TelraTia.JsonUtilities;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Single remote game values by key, read from the Swrve remote resource of the game's configuration when first
	/// used. A key the server does not send gives the caller's default.
	/// </summary>
	public class ConfigurationManager : Singleton<ConfigurationManager>
	{
		#region Constants
		/// <summary>
		/// The key of the remote resource that holds the values.
		/// </summary>
		private const string CONFIG_KEY = "GameConfiguration";
		#endregion

		#region Vars
		/// <summary>
		/// The values received, empty when the server sent none.
		/// </summary>
		private Hashtable m_Values = new Hashtable();
		#endregion

		#region Constructor
		/// <summary>
		/// Requests the values from the server.
		/// </summary>
		public ConfigurationManager()
		{
			SwrveResources.RequestResource(CONFIG_KEY, OnResourceReceived);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The whole-number value of a key, or the default when the key is missing.
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="defaultValue">The value when the key is missing</param>
		/// <returns>The value</returns>
		public int GetIntValue(string key, int defaultValue)
		{
			return m_Values.GetValue(key, defaultValue);
		}

		/// <summary>
		/// The number value of a key, or the default when the key is missing.
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="defaultValue">The value when the key is missing</param>
		/// <returns>The value</returns>
		public float GetFloatValue(string key, float defaultValue)
		{
			return m_Values.GetValue(key, defaultValue);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Keeps the values of the received object.
		/// </summary>
		/// <param name="json">The received text, or null</param>
		private void OnResourceReceived(string json)
		{
			if(json != null)
			{
				m_Values = json.hashtableFromJson() ?? m_Values;
			}
		}
		#endregion
	}
}
