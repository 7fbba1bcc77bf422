/*
 * Holds tap-to-jump tuning per micro game and looks up run speed and jump count by config key and
 * difficulty index. When no entry has the key, it falls back to default lists. Speed is a
 * per-difficulty multiplier times a base speed. When no JSON file is given, an empty collection is
 * installed, so every lookup uses the defaults.
 */
using System;
using System.Collections.Generic;
using TelraTia.JsonUtilities;

using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Configurations;

using Newtonsoft.Json;

using UnityEngine;

using Random = System.Random;

namespace Landano.CYLAVEL.MicroGames
{
	public class TapToJumpConfig : ABTestableConfiguration
	{
		#region constants and enums
		public const string BAT_GIRL_WALK_ON_ROOF_CONFIG_KEY = "BatGirlWalkOnRoof";
		public const string WONDER_WOMAN_LASSO_SWING_CONFIG_KEY = "WonderWomanLassoSwing";

		#region static class Defaults
		internal static class Defaults
		{
			public const float BASE_SPEED = 900;
			/// <summary>
			/// Multipliers for seven difficulty levels; for example, difficulty 2 gives 1.13 × 900
			/// = 1017.
			/// </summary>
			public static readonly List<float> SPEED = new List<float> {1, 1.05f, 1.13f, 1.25f, 1.45f, 1.75f, 2.25f};
			public static readonly List<int> NUMBER_OF_JUMPS = new List<int> { 2, 5, 8, 10, 12, 13, 15 };
		}
		#endregion
		#region private and protected
		private const string DATA_SERVER_CLIENT_KEY = "TapToJumpConfig";
		#endregion
		#endregion
		
		#region private and protected
		#region fields
		protected TapToJumpConfigCollection m_ActiveConfigs;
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
		public float GetSpeed(int difficultyIndex, string key)
		{
			List<float> speed = Defaults.SPEED;
			float baseSpeed = Defaults.BASE_SPEED;
			
			DifficultyValues values = m_ActiveConfigs[key];
			
			if (values != null)
			{
				speed = values.Speed;
				// A matching entry supplies both the list and the base, so the defaults are never
				// mixed with it. A BaseSpeed absent from the JSON deserializes as 0, and the speed
				// then comes out as 0.
				baseSpeed = values.BaseSpeed;
			}
			
			// The index is clamped into the list, so a difficulty past the end reads the last
			// multiplier.
			return speed[ Mathf.Clamp (difficultyIndex, 0, speed.Count - 1)] * baseSpeed;
		}
		
		public int GetNumberOfJumps(int difficultyIndex, string key)
		{
			List<int> numJumps = Defaults.NUMBER_OF_JUMPS;
			DifficultyValues values = m_ActiveConfigs[key];
			
			if (values != null)
			{
				numJumps = values.NumberOfJumps;
			}
			
			return numJumps[ Mathf.Clamp (difficultyIndex, 0, numJumps.Count - 1)];
		}

		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if (jsonFile != null)
			{
				m_ActiveConfigs = JsonConvert.DeserializeObject<TapToJumpConfigCollection>(jsonFile.ToJson(false));
			}
			else
			{
				// The collection is empty but not null, so the indexer returns null and the
				// default lists apply.
				Debudge.LogError("No Config Found. Using default values.");
				m_ActiveConfigs = new TapToJumpConfigCollection();
				m_ActiveConfigs.Configs = new List<DifficultyValues>();
			}
		}
		#endregion
		#endregion
		
		#region DifficultyValues class
		[Serializable]
		public class DifficultyValues
		{
		    public string 			ID { get; set; }
		    public float			BaseSpeed { get; set; }
		    public List<float>		Speed { get; set; }
		    public List<int>		NumberOfJumps { get; set; }
		}
		#endregion
		
		#region TapToJumpConfigCollection class
		[Serializable]
		public class TapToJumpConfigCollection
		{
		    public List<DifficultyValues> Configs;
			
			public DifficultyValues this[string key]
			{
				get
				{
					// Linear search by ID. The first entry with a duplicate ID wins, and an
					// unknown key returns null.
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
