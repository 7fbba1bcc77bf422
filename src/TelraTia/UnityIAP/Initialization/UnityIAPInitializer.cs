using TelraTia.Initialization.Modules;
using TelraTia.UnityIAP.Constants;

using UnityEngine;

namespace TelraTia.UnityIAP.Initialization
{
	/// <summary>
	/// The step of the start that starts the in-app store with the products of its settings (the resource
	/// DynamicConfigs/UnityIAP/UnityIAPSettings), which also gives back the purchases the player already owns.
	/// </summary>
	[CreateAssetMenu(fileName = "UnityIAPInitializer", menuName = Strings.BASE_MENU_PATH + "Module Initializer")]
	public class UnityIAPInitializer : ModuleInitializer<UnityIAPSettings>
	{
		#region Constants
		private const string SETTINGS_PATH = Strings.BASE_CONFIG_RESOURCE_PATH + "UnityIAPSettings";
		#endregion

		#region Protected Methods
		/// <summary>
		/// Starts the store; success or failure is reported once it answers.
		/// </summary>
		protected override void InitializeModule()
		{
			Store.Initialized += OnStoreInitialized;
			Store.InitializationFailed += OnStoreInitializationFailed;
			Store.Initialize(Resources.Load<UnityIAPSettings>(SETTINGS_PATH).ProductIDs);
		}

		protected override bool IsModuleInitialized()
		{
			return Store.IsInitialized;
		}
		#endregion

		#region Private Methods
		private void OnStoreInitialized()
		{
			StopListening();
			OnSuccess();
		}

		private void OnStoreInitializationFailed(eInitializationFailureReason reason)
		{
			StopListening();
			OnFailure();
		}

		private void StopListening()
		{
			Store.Initialized -= OnStoreInitialized;
			Store.InitializationFailed -= OnStoreInitializationFailed;
		}
		#endregion
	}
}
