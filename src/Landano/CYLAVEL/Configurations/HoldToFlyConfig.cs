/*
 * Holds hold-to-fly tuning entries loaded from a JSON file and looks them up by string ID.
 * LoadFromJsonFile deserializes the whole file into a collection with Unity's JsonUtility. The
 * indexer forwards to the collection's linear search. Each entry keeps several float lists meant
 * to be read per difficulty. ToString(key) formats one entry as readable text.
 */
using System;
using System.Collections.Generic;

namespace Landano.CYLAVEL.Configurations
{
    public class HoldToFlyConfig : ABTestableConfiguration
    {
        public const string ESCAPE_THE_VENT_CONFIG_KEY = "EscapeTheVent";
        public const string SLEEP_FLYING_CONFIG_KEY = "SleepFlying";

        private const string DATA_SERVER_CLIENT_KEY = "HoldToFlyConfig";

        [Serializable]
        public class HoldToFlyConfigCollection
        {
            public List<HoldToFlyConfigData> Configs;

            /// <summary>
            /// Scans Configs in order and returns the first entry whose ID matches exactly, so a
            /// duplicate ID further down is never reached. An unknown key gives null rather than
            /// throwing.
            /// </summary>
            public HoldToFlyConfigData this[string key]
            {
                get
                {
                    for (int i = 0; i < Configs.Count; ++i)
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

        [Serializable]
        public class HoldToFlyConfigData
        {
            public string ID;

            public List<float> StateDuration;
            public List<float> ForwardSpeed;
            public List<float> VerticalSpeedModifier;
            public List<float> GravityModifier;
            public List<float> CameraStartOffset;

            /// <summary>
            /// Only StateDuration is counted, so the other lists do not affect this value. A null
            /// StateDuration reports 0 difficulties.
            /// </summary>
            public int NumberOfDifficulties
            {
                get
                {
                    if (StateDuration == null)
                    {
                        return 0;
                    }
                    return StateDuration.Count;
                }
            }
        }

        protected HoldToFlyConfigCollection m_ActiveConfigs;

        /// <summary>
        /// Reads m_ActiveConfigs directly, so it depends on LoadFromJsonFile having assigned a
        /// collection first.
        /// </summary>
        public HoldToFlyConfigData this[string key] => m_ActiveConfigs[key];

        protected override bool CanRefresh => true;
        public override string Filename => DATA_SERVER_CLIENT_KEY;
        protected override void LoadFromJsonFile(TelraTia.JsonUtilities.JSONFile jsonFile)
        {
            if (jsonFile != null)
            {
                // The file is turned back into JSON text so JsonUtility can fill the serializable
                // fields by name. A null jsonFile keeps whatever collection was loaded before.
                m_ActiveConfigs = UnityEngine.JsonUtility.FromJson<HoldToFlyConfigCollection>(jsonFile.ToJson(false));
            }
        }

        /// <summary>
        /// Returns an empty string when nothing is loaded or the key is unknown. Every list value
        /// is followed by a comma, so [1, 2.5] becomes "1,2.5,".
        /// </summary>
        public string ToString(string key)
        {
            string output = string.Empty;
            
            if(m_ActiveConfigs != null && m_ActiveConfigs[key] != null)
            {
                output += "\nNumberOfDifficulties: ";
                output += m_ActiveConfigs[key].NumberOfDifficulties;

                output += "\nTimeForLevel: ";
                output += string.Join(string.Empty, new List<float>(m_ActiveConfigs[key].StateDuration).ConvertAll(i => i.ToString() + ",").ToArray());

                output += "\nVerticalSpeed: ";
                output += string.Join(string.Empty, new List<float>(m_ActiveConfigs[key].VerticalSpeedModifier).ConvertAll(i => i.ToString() + ",").ToArray());

                output += "\nGravity: ";
                output += string.Join(string.Empty, new List<float>(m_ActiveConfigs[key].GravityModifier).ConvertAll(i => i.ToString() + ",").ToArray());

                output += "\nForwardSpeed: ";
                output += string.Join(string.Empty, new List<float>(m_ActiveConfigs[key].ForwardSpeed).ConvertAll(i => i.ToString() + ",").ToArray());

                output += "\nCameraStartOffset: ";
                output += string.Join(string.Empty, new List<float>(m_ActiveConfigs[key].CameraStartOffset).ConvertAll(i => i.ToString() + ",").ToArray());
            }

            return output;
        }
    }
}
