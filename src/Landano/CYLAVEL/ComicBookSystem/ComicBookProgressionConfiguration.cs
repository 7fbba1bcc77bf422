/*
 * Holds the comic book progression settings loaded from the "ComicBookProgression" file. The base
 * configuration class calls LoadFromJsonFile, which turns the file back into JSON text and lets
 * Newtonsoft fill a ComicBookConfig exposed as ConfigData.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Landano.CYLAVEL.Configurations;
using TelraTia.JsonUtilities;

using Newtonsoft.Json;

namespace Landano.CYLAVEL.ComicBookSystem
{
    public class ComicBookProgressionConfiguration : Landano.CYLAVEL.Configurations.ABTestableConfiguration
    {
        // - Properties - //
        public const string FILENAME = "ComicBookProgression";

        /// <summary>
        /// Returning false opts this configuration out of refreshing.
        /// </summary>
        protected override bool CanRefresh
        {
            get
            {
                return false;
            }
        }

        public override string Filename
        {
            get
            {
                return FILENAME;
            }
        }

        /// <summary>
        /// Stays null until LoadFromJsonFile receives a file.
        /// </summary>
        public ComicBookConfig ConfigData
        {
            get; private set; 
        }

        /// <summary>
        /// Newtonsoft fills these properties by matching JSON names to property names.
        /// </summary>
        [Serializable]
        public class ComicBookConfig
        {   
            // -- number of comicbooks unlocked on launch -- //
            public Dictionary<string, int>                      NumberOfComicBooksUnlockedOnLaunch  { get; set; }
            /// Maps each character to its corresponding mini games
            /// It will then represent the unlock progression
            public Dictionary<string, List<string>>             UnlockProgression                   { get; set; }
            /// <summary>
            /// Indexed by how many comics were earned through play; once that count passes the end,
            /// the last entry is reused.
            /// </summary>
            public List<int>                                     GamesRequiredToUnlockComicbook      { get; set; }
            /// <summary>
            /// Comics granted when a character is unlocked; also used per unlocked character when
            /// counting free comics.
            /// </summary>
            public int                                          ComicBookCountOnCharacterUnlock     { get; set; }
            public List<string>                                 OnboardingForcedMicroGames          { get; set; }
            /// <summary>
            /// A fraction from 0 to 1, compared against the progress ratio.
            /// </summary>
            public float AlmostUnlockComicPercent { get; set; }
        }
        #region Overrides 

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            if (jsonFile != null)
            {
                // A null file leaves ConfigData as it was.
                ConfigData = JsonConvert.DeserializeObject<ComicBookConfig>(jsonFile.ToJson(false));
            }
        }

        #endregion
   }
}
