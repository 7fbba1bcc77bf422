using TelraTia.Initialization.Modules;
using UnityEngine;

namespace TelraTia.Initialization
{
	/// <summary>
	/// The settings of the framework's modules: each is the asset of its type's name in the resources' "Settings"
	/// folder, or the type's defaults when none is shipped.
	/// </summary>
	public class FrameworkSettings : Singleton<FrameworkSettings>
	{
		#region Constants
		private const string SETTINGS_FOLDER = "Settings/";
		#endregion

		#region Public Methods
		/// <summary>
		/// The settings of a module.
		/// </summary>
		/// <typeparam name="T">The module's settings type</typeparam>
		/// <returns>The shipped settings, or the defaults</returns>
		public T Get<T>() where T : ModuleSettings
		{
			T settings = Resources.Load<T>(SETTINGS_FOLDER + typeof(T).Name);
			if(settings == null)
			{
				settings = ScriptableObject.CreateInstance<T>();
			}
			return settings;
		}
		#endregion
	}
}
