/*
 * Holds per-game difficulty tables for the memory micro-games, loaded from a JSON file or from
 * built-in defaults when no file is given. LoadFromJsonFile turns the JSONFile back into text and
 * deserializes it with Unity's JsonUtility into a collection of entries. Each entry keeps parallel
 * lists that are indexed by difficulty. Lookups by key go through the class indexer to the
 * collection indexer, which scans the entries linearly. ToString(key) formats one entry as
 * readable text.
 */
using TelraTia.JsonUtilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.Configurations
{
    public class MemoryNoSequenceConfig : ABTestableConfiguration
    {
        private const string DEFAULT_FILENAME = "MemoryNoSequenceConfig";

        [Serializable]
        public class MemoryNoSequenceConfigData
        {
            public List<int> NumberOfItemsToRemember;
            public List<int> NumberOfExtraItemsToShow;
            public List<float> TimeToLearn;
            public List<float> TimeToEnter;
            public string ID;

            /// <summary>
            /// Only NumberOfItemsToRemember is counted, so the other lists are expected to have at
            /// least as many entries; callers such as the context's TimeToLearn[difficulty] read
            /// them at the same index.
            /// </summary>
            public int NumberOfDifficulties { get { return NumberOfItemsToRemember == null ? 0 : NumberOfItemsToRemember.Count; } }
        }

        [Serializable]
        public class MemoryNoSequenceConfigCollection
        {
            public List<MemoryNoSequenceConfigData> Configs;

            /// <summary>
            /// A linear search by ID that returns null when nothing matches. An entry without ID matches any key.
            /// </summary>
            public MemoryNoSequenceConfigData this[string key]
            {
                get
                {
                    for (int i = 0; i < Configs.Count; i++)
                    {
                        // The first hit wins, so an entry with no ID that comes before a matching
                        // entry hides it; a null Configs list throws here.
                        if (Configs[i].ID == key || Configs[i].ID == null)
                            return Configs[i];
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Each position is one difficulty. For example, difficulty 2 means 3 items to remember, 2
        /// extras, 2 s to learn and 3 s to enter.
        /// </summary>
        protected readonly List<int> DEFAULT_NUMBER_OF_ITEMS_TO_REMEMBER = new List<int> { 1, 2, 3, 4, 4, 4, 4 };
        protected readonly List<int> DEFAULT_EXTRA_ITEMS_TO_SHOW = new List<int> { 2, 2, 2, 2, 2, 2, 2 };
        protected readonly List<float> DEFAULT_TIME_TO_LEARN = new List<float> { 4f, 3f, 2f, 2f, 1.5f, 1f, 1f };
        protected readonly List<float> DEFAULT_TIME_TO_ENTER = new List<float> { 5f, 4f, 3f, 3f, 3f, 3f, 2f };

        protected MemoryNoSequenceConfigCollection m_ActiveConfigs;

        /// <summary>
        /// This throws if read before LoadFromJsonFile has set m_ActiveConfigs; it returns null
        /// when no entry matches the key.
        /// </summary>
        public virtual MemoryNoSequenceConfigData this[string key] { get { return m_ActiveConfigs[key]; } }
        protected override bool CanRefresh { get { return true; } }
        public override string Filename { get { return DEFAULT_FILENAME; } }

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // JsonUtility leaves any list that is missing from the JSON as null, which ToString
            // and the callers then meet as null.
            if (jsonFile != null)
                m_ActiveConfigs = JsonUtility.FromJson<MemoryNoSequenceConfigCollection>(jsonFile.ToJson(false));
            else
            {
                Debudge.LogError("No Config Found. Using default values.");
                m_ActiveConfigs = DEFAULT_CONFIG();
            }
        }

        public string ToString(string key)
        {
            string str = string.Empty;
            // Every list is joined with a trailing comma, so [1,2,3] prints as "1,2,3,"; the entry
            // is looked up again for each line.
            if (m_ActiveConfigs != null && m_ActiveConfigs[key] != null)
            {
                str += "\nNumberOfDifficulties: ";
                str += m_ActiveConfigs[key].NumberOfDifficulties;
                str += "\nNumberOfItemsToRemember: ";
                str += string.Join(string.Empty, new List<int>(m_ActiveConfigs[key].NumberOfItemsToRemember)
                    .ConvertAll(i => i.ToString() + ",").ToArray());
                str += "\nNumberOfExtraItemsToShow: ";
                str += string.Join(string.Empty, new List<int>(m_ActiveConfigs[key].NumberOfExtraItemsToShow)
                    .ConvertAll(i => i.ToString() + ",").ToArray());
                str += "\nTimeToLearn: ";
                str += string.Join(string.Empty, new List<float>(m_ActiveConfigs[key].TimeToLearn)
                    .ConvertAll(i => i.ToString() + ",").ToArray());
                str += "\nTimeToEnter: ";
                str += string.Join(string.Empty, new List<float>(m_ActiveConfigs[key].TimeToEnter)
                    .ConvertAll(i => i.ToString() + ",").ToArray());
            }

            return str;
        }

        /// <summary>
        /// The default entry has no ID, so it answers any key, e.g. "MakeASundae".
        /// </summary>
        protected MemoryNoSequenceConfigCollection DEFAULT_CONFIG()
        {
            MemoryNoSequenceConfigCollection config = new MemoryNoSequenceConfigCollection();
            MemoryNoSequenceConfigData memoryData = new MemoryNoSequenceConfigData();
            // The entry shares the default list instances rather than copies, so readonly only
            // stops the fields being reassigned, not the lists being changed.
            memoryData.NumberOfItemsToRemember = DEFAULT_NUMBER_OF_ITEMS_TO_REMEMBER;
            memoryData.NumberOfExtraItemsToShow = DEFAULT_EXTRA_ITEMS_TO_SHOW;
            memoryData.TimeToEnter = DEFAULT_TIME_TO_ENTER;
            memoryData.TimeToLearn = DEFAULT_TIME_TO_LEARN;
            // A single entry whose ID is left null serves every key through the collection
            // indexer.
            config.Configs = new List<MemoryNoSequenceConfigData> { memoryData};
            return config;
        }
    }
}
