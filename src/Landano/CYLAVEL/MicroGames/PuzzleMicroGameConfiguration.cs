/*
 * Holds puzzle micro game difficulty settings read from the PuzzlesMicroGamesDifficulty JSON file.
 * LoadFromJsonFile deserializes the whole file into RootPuzzlesDifficulties, and
 * GetDifficultyForPuzzle looks up one entry by micro game name.
 */
using System.Collections.Generic;
using System.Linq;
using TelraTia.JsonUtilities;
using TelraTia.Utilities;

namespace Landano.CYLAVEL.MicroGames
{
    public class PuzzleMicroGameConfiguration : Configurations.ABTestableConfiguration
    {
        public const string FILENAME = "PuzzlesMicroGamesDifficulty";

        protected override bool CanRefresh => false;

        public RootPuzzlesDifficulties ConfigValues { get; private set; }

        public override string Filename => FILENAME;

        public PuzzleDifficulty GetDifficultyForPuzzle(string puzzleName)
        {
            // Returns the first entry whose MicroGameName equals the given name, or null when none
            // does.
            return ConfigValues.Puzzles.FirstOrDefault(x => x.MicroGameName == puzzleName);
        }

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // A null file leaves ConfigValues as it was.
            if (jsonFile != null)
            {
                ConfigValues = Newtonsoft.Json.JsonConvert.DeserializeObject<RootPuzzlesDifficulties>(jsonFile.ToJson(false));
            }
        }

        public class RootPuzzlesDifficulties
        {
            public List<PuzzleDifficulty> Puzzles { get; set; }
        }

        [System.Serializable]
        public class PuzzleDifficulty
        {
            public string MicroGameName { get; set; }

            public List<int> Time { get; set; }
            
            public List<int> PartsMissing { get; set; }
            
            public List<int> NumberOfExtraPieces { get; set; }
            
        }
    }
}
