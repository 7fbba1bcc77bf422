/*
 * Holds per-micro-game difficulty settings loaded from a JSON file and looks them up by micro-game
 * name. Loading turns the JSON file back into text, then deserializes it with Newtonsoft into a
 * root list of entries.
 */
using TelraTia.JsonUtilities;
using Landano.CYLAVEL.Configurations;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class ArrowSwipeMicroGameConfiguration : ABTestableConfiguration
	{		
		public class RootDifficulties
        {		
            public List<MicroGameDifficulty> MicroGames { get; set; }
        };

        /// <summary>
        /// Each list is indexed by difficulty level; the arrow play state reads Time this way.
        /// </summary>
        [System.Serializable]
        public class MicroGameDifficulty
        {
            public string MicroGameName { get; set; }
            public List<float> Time { get; set; }
            public List<int> NumberOfArrows { get; set; }
            public List<float> RunningDuration { get; set; }
            public List<float> LerpSpeed { get; set; }
        }

        public const string FILENAME = "ArrowSwipingMicroGamesDifficulty";

        protected override bool CanRefresh => false;

        public override string Filename => FILENAME;
        public RootDifficulties ConfigValues { get; private set; }

        /// <summary>
        /// Returns the first entry whose name matches exactly, or null when none does. ConfigValues
        /// must already be loaded, or the MicroGames access fails.
        /// </summary>
        public MicroGameDifficulty GetDifficultyForMicroGame(string gameName)
        {
            return ConfigValues.MicroGames.FirstOrDefault(x => x.MicroGameName == gameName);
        }

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // A null file leaves any earlier ConfigValues in place.
            if (jsonFile != null)
            {
                ConfigValues = JsonConvert.DeserializeObject<RootDifficulties>(jsonFile.ToJson(false));
            }
        }
    }
}
