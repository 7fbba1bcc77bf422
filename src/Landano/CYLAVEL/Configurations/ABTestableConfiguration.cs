using TelraTia.Configurations;
using TelraTia.JsonUtilities;

using UnityEngine;

namespace Landano.CYLAVEL.Configurations
{
	/// <summary>
	/// Game tuning read from the JSON file of Resources named by <see cref="Filename"/>, the file an A/B test group
	/// is given. A configuration that cannot refresh keeps the values of its first load.
	/// </summary>
	public abstract class ABTestableConfiguration : DynamicConfiguration
	{
		#region Constants
		/// <summary>
		/// The Resources folder of the configuration files.
		/// </summary>
		private const string RESOURCES_FOLDER = "DynamicConfigs/";
		#endregion

		#region Vars
		/// <summary>
		/// Whether the values have been loaded once.
		/// </summary>
		private bool m_IsLoaded;
		#endregion

		#region Public properties
		/// <summary>
		/// The name of the configuration file, without folder or extension.
		/// </summary>
		public abstract string Filename
		{
			get;
		}
		#endregion

		#region Protected properties
		/// <summary>
		/// Whether a later load replaces the values of the first.
		/// </summary>
		protected abstract bool CanRefresh
		{
			get;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Reads the configuration file, unless the values are loaded and can't refresh, then raises Updated.
		/// </summary>
		public override void Load()
		{
			if(m_IsLoaded && !CanRefresh)
			{
				return;
			}

			TextAsset textAsset = Resources.Load<TextAsset>(RESOURCES_FOLDER + Filename);
			JSONFile jsonFile = null;
			if(textAsset != null)
			{
				jsonFile = CreateInstance<JSONFile>();
				jsonFile.InitializeWithText(textAsset.text);
			}

			LoadFromJsonFile(jsonFile);
			m_IsLoaded = true;
			OnUpdated();
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Reads the values from the file; null when there is no file.
		/// </summary>
		/// <param name="jsonFile">The file, or null</param>
		protected abstract void LoadFromJsonFile(JSONFile jsonFile);
		#endregion
	}
}
