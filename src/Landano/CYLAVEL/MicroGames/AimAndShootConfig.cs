using System;
using System.Collections.Generic;
using Landano.CYLAVEL.Configurations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Tuning of the aim-and-shoot micro games, loaded from the JSON file "AimAndShootConfig": for each game, by its
	/// config name, the play time, the aimer's speed and the target's size at each difficulty.
	/// </summary>
	public class AimAndShootConfig : ABTestableConfiguration
	{
		#region Constants
		private const string FILENAME = "AimAndShootConfig";
		#endregion

		#region Nested types
		/// <summary>
		/// One game's values, one entry a difficulty.
		/// </summary>
		[Serializable]
		public class AimAndShootConfigData
		{
			public string ID;
			public List<float> StateDuration;
			/// <summary>
			/// Radians a second of the aimer's sine sweep.
			/// </summary>
			public List<float> AimingSpeed;
			/// <summary>
			/// Scale of the target.
			/// </summary>
			public List<float> TargetSize;
		}

		/// <summary>
		/// The values of the file.
		/// </summary>
		[Serializable]
		public class AimAndShootConfigCollection
		{
			public List<AimAndShootConfigData> Configs;
		}
		#endregion

		#region Vars
		protected AimAndShootConfigCollection m_ActiveConfigs;
		#endregion

		#region Properties
		public override string Filename
		{
			get { return FILENAME; }
		}

		protected override bool CanRefresh
		{
			get { return true; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Seconds the play state lasts.
		/// </summary>
		public float GetStateDuration(int difficulty, string configName)
		{
			return GetValue(GetConfig(configName).StateDuration, difficulty);
		}

		/// <summary>
		/// Radians a second the aimer's sine sweep advances.
		/// </summary>
		public float GetAimingSpeed(int difficultyIndex, string configName)
		{
			return GetValue(GetConfig(configName).AimingSpeed, difficultyIndex);
		}

		/// <summary>
		/// Scale of the target.
		/// </summary>
		public float GetTargetSize(int difficultyIndex, string configName)
		{
			return GetValue(GetConfig(configName).TargetSize, difficultyIndex);
		}
		#endregion

		#region Protected Methods
		protected override void LoadFromJsonFile(TelraTia.JsonUtilities.JSONFile jsonFile)
		{
			// A missing file keeps the values loaded before.
			if(jsonFile != null)
			{
				m_ActiveConfigs = JsonUtility.FromJson<AimAndShootConfigCollection>(jsonFile.ToJson(false));
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The game's values; null for a name the file does not hold.
		/// </summary>
		private AimAndShootConfigData GetConfig(string configName)
		{
			return m_ActiveConfigs.Configs.Find(config => config.ID == configName);
		}

		/// <summary>
		/// The value at the difficulty, the last one past the end of the list.
		/// </summary>
		private static float GetValue(List<float> values, int difficulty)
		{
			return values[Mathf.Clamp(difficulty, 0, values.Count - 1)];
		}
		#endregion
	}
}
