/*
 * Loads per-game timing settings from a JSON file named by DATA_SERVER_CLIENT_KEY into a
 * collection of entries keyed by ID. Each entry holds three lists: state duration, projectile
 * duration and projectile interval. Callers look an entry up with a config key such as the
 * constants below, and ToString formats one entry as text.
 */
using TelraTia.Pooling;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.Configurations
{
	public class ProtectConfig : ABTestableConfiguration
	{
		public const string FOOD_FIGHT_CONFIG_KEY = "HeartAttack";
		public const string CATCH_THE_ART_CONFIG_KEY = "CatchTheArt";
		public const string SCHOOL_DANCE_CONFIG_KEY = "SchoolDance";
		private const string DATA_SERVER_CLIENT_KEY = "ProtectConfig";

		[Serializable]
		public class ProtectConfigData
		{
			public string ID;
			public List<float> StateDuration;
			public List<float> ProjectileDuration;
			public List<float> ProjectileInterval;
		}

		[Serializable]
		public class ProtectConfigCollection
		{
			public List<ProtectConfigData> Configs;
			public ProtectConfigData this[string key]
			{
				get
				{
					// Linear search that returns the first entry whose ID matches, so an entry
					// with a duplicate ID further down is never returned; returns null when
					// nothing matches.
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

		protected ProtectConfigCollection m_ActiveConfigs;

		public ProtectConfigData this[string key]
		{
			// Throws a NullReferenceException if read before any JSON file has been loaded.
			get => m_ActiveConfigs[key];
		}

		protected override bool CanRefresh => true;

		public override string Filename => DATA_SERVER_CLIENT_KEY;

		protected override void LoadFromJsonFile(TelraTia.JsonUtilities.JSONFile jsonFile)
		{
			// A null file leaves the previously loaded configs in place.
			if (jsonFile != null)
			{
				m_ActiveConfigs = JsonUtility.FromJson<ProtectConfigCollection>(jsonFile.ToJson());
			}
		}

		public string ToString(string key)
		{
			string result = string.Empty;
			if (m_ActiveConfigs != null && m_ActiveConfigs[key] != null)
			{
				result += "\nStateD Duration: ";
				// Each value gets a trailing comma, so a list of 1 and 2.5 becomes "1,2.5,".
				result += string.Join(string.Empty, (new List<float>(m_ActiveConfigs[key].StateDuration)).ConvertAll(i => i.ToString() + ",").ToArray());

				result += "\nProjectile Duration: ";
				result += string.Join(string.Empty, (new List<float>(m_ActiveConfigs[key].ProjectileDuration)).ConvertAll(i => i.ToString() + ",").ToArray());

				result += "\nProjectile Interval: ";
				result += string.Join(string.Empty, (new List<float>(m_ActiveConfigs[key].ProjectileInterval)).ConvertAll(i => i.ToString() + ",").ToArray());
			}

			return result;
		}
	}
}
