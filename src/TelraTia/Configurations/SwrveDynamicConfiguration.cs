using System.IO;

using SwrveUnity;

using TelraTia.JsonUtilities;

namespace TelraTia.Configurations
{
	/// <summary>
	/// A configuration read from the Swrve remote resource of its key. When caching is on, the last file received is
	/// kept on the device and read whenever the server sends none.
	/// </summary>
	public abstract class SwrveDynamicConfiguration : DynamicConfiguration
	{
		#region Protected properties
		/// <summary>
		/// Whether the last file received is kept on the device for when the server sends none.
		/// </summary>
		protected virtual bool IsCacheEnabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The key of the remote resource, also the name of its cached file.
		/// </summary>
		protected abstract string Key
		{
			get;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Requests the remote resource of <see cref="Key"/> and loads it.
		/// </summary>
		public override void Load()
		{
			SwrveResources.RequestResource(Key, OnResourceReceived);
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Reads the values from the file; null when neither the server nor the cache had one.
		/// </summary>
		/// <param name="jsonFile">The file, or null</param>
		protected abstract void LoadFromJsonFile(JSONFile jsonFile);
		#endregion

		#region Private Methods
		/// <summary>
		/// Loads the received file, or the cached one when none was received, then tells the listeners.
		/// </summary>
		/// <param name="json">The received file's text, or null</param>
		private void OnResourceReceived(string json)
		{
			string cachePath = JSONFile.DefaultPathWithKey(Key, true);
			JSONFile jsonFile = null;
			if(json != null)
			{
				jsonFile = CreateInstance<JSONFile>();
				jsonFile.InitializeWithText(json);
				if(IsCacheEnabled)
				{
					File.WriteAllText(cachePath, json);
				}
			}
			else if(IsCacheEnabled && File.Exists(cachePath))
			{
				jsonFile = CreateInstance<JSONFile>();
				jsonFile.Initialize(cachePath);
			}

			LoadFromJsonFile(jsonFile);
			OnUpdated();
			OnServerResponseReceived();
		}
		#endregion
	}
}
