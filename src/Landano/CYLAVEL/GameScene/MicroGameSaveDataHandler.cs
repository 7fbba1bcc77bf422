/*
 * Keeps microgame bookkeeping in SaveManager under three fixed keys: a list of newly unlocked IDs
 * separated by ';', the previous run's selection, and a first-selection flag. Each property reads
 * and writes through the private Load and Save helpers. AddNewlyUnlockedMicroGame and
 * RemoveNewlyUnlockedMicroGame edit the ID list by joining and splitting on the separator.
 * ResetToDefault removes all three keys, so the defaults apply again.
 */
using System.Collections.Generic;
using System.Linq;

namespace Landano.CYLAVEL.GameScene
{
    public static class MicroGameSaveDataHandler
    {
        public const char MICRO_GAME_ID_SEPARATOR_KEY = ';';
        private const string NEWLY_UNLOCKED_MICRO_GAMES_KEY = "NEWLY_UNLOCKED_MICRO_GAMES_KEY";
        private const string PREVIOUS_RUN_GAME_SELECTION_KEY = "PREVIOUS_RUN_GAME_SELECTION_KEY";
        private const string IS_FIRST_MICROGAME_SELECTION_KEY = "IS_FIRST_MICROGAME_SELECTION_KEY";

        public static string NewlyUnlockedMicroGames
        {
            get => LoadString(NEWLY_UNLOCKED_MICRO_GAMES_KEY);
            set => SaveString(NEWLY_UNLOCKED_MICRO_GAMES_KEY, value);
        }
        
        public static string PreviousRunGameSelection
        {
            get => LoadString(PREVIOUS_RUN_GAME_SELECTION_KEY);
            set => SaveString(PREVIOUS_RUN_GAME_SELECTION_KEY, value);
        }

        public static bool IsFirstMicroGameSelection
        {
            // Reads as true until a value has been saved, so the first bag generation counts as
            // the first selection.
            get => LoadBool(IS_FIRST_MICROGAME_SELECTION_KEY, true);
            set => SaveBool(IS_FIRST_MICROGAME_SELECTION_KEY, value);
        }

        public static void AddNewlyUnlockedMicroGame(string microGameId)
        {
            // Joins the stored string and the new ID with ';', so "A" plus "B" gives "A;B". When
            // nothing is stored yet, the result starts with the separator, as in ";B". The ID is
            // added again even if it is already present.
            string newValue = string.Join(MICRO_GAME_ID_SEPARATOR_KEY.ToString(), 
                new [] { NewlyUnlockedMicroGames, microGameId });
            NewlyUnlockedMicroGames = newValue;
        }

        public static void RemoveNewlyUnlockedMicroGame(string microGameId)
        {
            string curValue = NewlyUnlockedMicroGames;
            // Removes every entry equal to the ID and keeps all other entries, e.g. removing "A"
            // from "AB;A" gives "AB".
            NewlyUnlockedMicroGames = string.Join(MICRO_GAME_ID_SEPARATOR_KEY.ToString(), 
                curValue.Split(MICRO_GAME_ID_SEPARATOR_KEY).Where(id => id != microGameId));
        }
        
        /// <summary>
        /// After this, the string getters return "" and IsFirstMicroGameSelection returns true
        /// again.
        /// </summary>
        public static void ResetToDefault()
        {
            SaveManager.Instance.Remove(NEWLY_UNLOCKED_MICRO_GAMES_KEY);
            SaveManager.Instance.Remove(PREVIOUS_RUN_GAME_SELECTION_KEY);
            SaveManager.Instance.Remove(IS_FIRST_MICROGAME_SELECTION_KEY);
        }

        #region Internals

        private static bool LoadBool(string key, bool defaultValue = false)
        {
            return SaveManager.Instance.Load(key, defaultValue);
        }

        private static void SaveBool(string key, bool value)
        {
            SaveManager.Instance.Save(key, value);
        }

        /// <summary>
        /// An empty default lets callers split or check the value without a null test.
        /// </summary>
        private static string LoadString(string key, string defaultValue = "")
        {
            return SaveManager.Instance.Load(key, defaultValue);
        }

        private static void SaveString(string key, string value)
        {
            SaveManager.Instance.Save(key, value);
        }

        #endregion
    }
}
