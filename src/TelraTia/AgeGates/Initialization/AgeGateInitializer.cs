using System;
using TelraTia.AgeGates.Configurations;
using TelraTia.Configurations;
using TelraTia.Initialization;
using UnityEngine;

namespace TelraTia.AgeGates.Initialization
{
	/// <summary>
	/// The step of the start that loads the age gates' configuration, shared by every gate; each time it loads, the
	/// gates are told.
	/// </summary>
	[CreateAssetMenu(fileName = "AgeGateInitializer", menuName = "ScriptableObjects/AgeGates/Initializer")]
	public class AgeGateInitializer : Initializer
	{
		#region Vars
		private static AgeGateConfiguration m_Configuration;
		#endregion

		#region Events
		/// <summary>
		/// Raised with the configuration each time it has loaded.
		/// </summary>
		public static event Action<AgeGateConfiguration> ConfigurationUpdated;
		#endregion

		#region Public properties
		/// <summary>
		/// The age gates' configuration; null until the start has loaded it.
		/// </summary>
		public static AgeGateConfiguration Configuration
		{
			get
			{
				return m_Configuration;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Loads the configuration, then reports success.
		/// </summary>
		public override void Run()
		{
			if(m_Configuration == null)
			{
				m_Configuration = DynamicConfiguration.Create<AgeGateConfiguration>();
				m_Configuration.Updated += OnConfigurationUpdated;
				m_Configuration.Load();
			}
			OnSuccess();
		}
		#endregion

		#region Private Methods
		private static void OnConfigurationUpdated(DynamicConfiguration configuration)
		{
			if(ConfigurationUpdated != null)
			{
				ConfigurationUpdated((AgeGateConfiguration)configuration);
			}
		}
		#endregion
	}
}
