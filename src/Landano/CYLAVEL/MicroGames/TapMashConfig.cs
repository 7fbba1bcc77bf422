/*
 * Holds tap-mash tuning per micro game and looks up a state duration and a required tap count by
 * config key and difficulty index. Any key with no matching entry falls back to built-in default
 * lists. When no JSON file is given, an empty collection is installed, so every lookup then uses
 * the defaults.
 */
using System;
using System.Collections.Generic;
using TelraTia.JsonUtilities;

using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Configurations;

using Newtonsoft.Json;

using UnityEngine;

using Color = UnityEngine.Color;

using Random = System.Random;

namespace Landano.CYLAVEL.MicroGames
{
	public class TapMashConfig : ABTestableConfiguration
	{
		#region constants and enums
		public const string RACE_SUPERMAN_KEY = "RaceSuperman";
		public const string SHRINK_THEY_BUNNY = "ShrinkTheBunny";
		
		private const string DATA_SERVER_CLIENT_KEY = "TapMashConfig";

		#region static class Defaults
		internal static class Defaults
		{
			/// <summary>
			/// One value per difficulty level, seven levels in all; for example, difficulty 3 gives
			/// 6 s and 50 taps.
			/// </summary>
			public static readonly List<float> DURATIONS = new List<float> { 10, 6, 6, 6, 6, 6, 6 };
			public static readonly List<int> NUM_TAPS = new List<int> { 15, 25, 35, 50, 60, 80, 90 };
		}
		#endregion
		#endregion
		#region private and protected
		#region fields
		protected TapMashConfigCollection m_ActiveConfigs;
		#endregion
		#region properties
		protected override bool CanRefresh
		{
			get
			{
				return false;
			}
		}
		#endregion
		#region methods
		#endregion
		#endregion
		#region public
		#region properties
		public override string Filename
		{
			get
			{
				return DATA_SERVER_CLIENT_KEY;
			}
		}
		#endregion
		#region methods
		public float GetStateDuration(int difficultyIndex, string key)
		{
			List<float> durations = Defaults.DURATIONS;

			DifficultyValues values = m_ActiveConfigs[key];

			if (values != null)
			{
				durations = values.StateDuration;
			}

			// The index is clamped into the list, so difficulty 10 reads the last entry and a
			// negative difficulty reads the first.
			return durations[ Mathf.Clamp (difficultyIndex, 0, durations.Count - 1)];
		}
		
		public int GetNumTaps(int difficultyIndex, string key)
		{
			List<int> numTaps = Defaults.NUM_TAPS;
			
			DifficultyValues values = m_ActiveConfigs[key];
			
			if (values != null)
			{
				numTaps = values.NumTaps;
			}
			
			return numTaps[Mathf.Clamp(difficultyIndex, 0, numTaps.Count - 1)];
		}

		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if (jsonFile != null)
			{
				m_ActiveConfigs = JsonConvert.DeserializeObject<TapMashConfigCollection>(jsonFile.ToJson(false));
			}
			else
			{
				Debudge.LogError("No Config Found. Using default values.");
				m_ActiveConfigs = new TapMashConfigCollection();
				m_ActiveConfigs.Configs = new List<DifficultyValues>();
			}
		}
		#endregion
		#endregion
		
		#region DifficultyValues class
		[Serializable]
		public class DifficultyValues
		{
		    public string ID { get; set; }
		    public List<float> StateDuration { get; set; }
		    public List<int>	NumTaps { get; set; }
		}
		#endregion
		
		#region TapMashConfigCollection class
		[Serializable]
		public class TapMashConfigCollection
		{
		    public List<DifficultyValues> Configs;
			
			public DifficultyValues this[string key]
			{
				get
				{
					// Linear search by ID. With duplicate IDs the first entry wins, and an unknown
					// key returns null so callers use the defaults.
					for (int i = 0; i < Configs.Count; i++)
					{
						if (Configs[i].ID == key)
						{
							return Configs[i];	
						}
					}
					
					return null;
				}
			}
		}
		#endregion
	}
}
