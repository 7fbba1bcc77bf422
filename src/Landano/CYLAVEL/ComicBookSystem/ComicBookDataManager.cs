/*
 * Tracks comic book unlock progress, keeping its state in the SaveManager store under fixed keys
 * and the game list in the loaded configuration. Initialize loads the configuration and saved
 * values, unlocks the launch comics on a first run, and makes sure a next comic to unlock is
 * stored. During play, OnMicroGameCompleted fills a counter until CurrentProgressionRatio reaches
 * 1 and grants one award token. UnlockNextComicBook spends that token on the stored target, either
 * unlocking it or, when its character is locked, holding it in UpsellingComicBook. Every unlock or
 * lock then re-picks the target through GetNextGameToUnlock, which balances unlocks across
 * unlocked characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using TelraTia.Telemetry;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;

namespace Landano.CYLAVEL.ComicBookSystem
{
    public class ComicBookDataManager : SingletonComponent<ComicBookDataManager>
    {
        // - Consts - //
        private const string SAVE_KEY_NB_MICROGAMES_COMPLETED_SINCE_LAST_REWARD = "ComicBookProgression_NumberOfMicroGamesCompletedSinceLastComicBook";
        /// <summary>
        /// Each constant names one value in the SaveManager store, so renaming a string leaves
        /// values saved under the old key unread.
        /// </summary>
        private const string SAVE_KEY_NUMBER_OF_COMIC_BOOKS_TO_AWARD            = "ComicBookProgression_NumberOfComicBooksToAward";
        private const string SAVE_KEY_COMIC_BOOKS_UNLOCKED                      = "ComicBookProgression_ComicbooksUnlocked";
        private const string SAVE_KEY_NEXT_GAME_TO_UNLOCK                       = "ComicBookProgression_NextGameToUnlock";
        private const string SAVE_KEY_PREVIOUS_CHARACTER_COMIC_UNLOCK           = "ComicBookProgression_PreviousCharacterComicUnlock";
        /// <summary>
        /// Holds an index into the GetLockedCharacters list, not a character name, and
        /// ResetToDefault does not remove it.
        /// </summary>
        private const string SAVE_KEY_PREVIOUS_LOCKED_CHARACTER_UPSOLD          = "ComicBookProgression_PreviousLockedCharacterUpsold";

        // - Inner class - // 
        private ComicBookProgressionConfiguration.ComicBookConfig m_Config;
        /// <summary>
        /// Holds microgame IDs from the configured UnlockProgression lists, saved as a JSON array;
        /// it can keep IDs later dropped from the configuration, which NumberOfUnlockedComicBooks
        /// filters out.
        /// </summary>
        private List<String> m_ComicBooksUnlocked   = new List<String>();
        // - Properties - // 
        public MicroGames.MicroGameDataProvider MicroGameProvider { get; private set; }
        /// <summary>
        /// Unlocks earned but not yet spent; OnMicroGameCompleted only raises it from 0 to 1, while
        /// LockComicBook adds one each call.
        /// </summary>
        public int NumberOfComicBooksToAward { get; private set; }
        /// Determines whether the comicbook we are currently working towards
        /// is about to be unlocked.
        public bool HasAlmostUnlocked
        {
            // Compares against a fraction from the configuration, e.g. 0.8 turns true once 80% of
            // the required games are done, and also whenever the ratio is forced to 1.
            get
            {
                if (CurrentProgressionRatio >= m_Config.AlmostUnlockComicPercent)
                {
                    return true;
                }
                return false;

            }
        }

        public float CurrentProgressionRatio
        {
            get
            {
                // Determine the number of comics to unlock.
                int comicbookToUnlockCount = m_ComicBooksUnlocked.Count - NumberOfFreeComics();

                // Unlocked count minus free comics is the number earned through play, used as an
                // index into GamesRequiredToUnlockComicbook; e.g. 7 unlocked and 5 free gives
                // index 2, and with [3, 5, 8] configured, 8 games are required. An index past the
                // list's end is clamped to its last entry, so [3, 5] would give 5.
                if ((comicbookToUnlockCount >= 0) && (comicbookToUnlockCount <  MicroGameCount))
                {
                    // Cap count at the number of configured required game
                    comicbookToUnlockCount = Mathf.Clamp(comicbookToUnlockCount, 0, m_Config.GamesRequiredToUnlockComicbook.Count -1);
                    // Fetch the number to complete games from Config file
                    NumberOfGamesToCompleteForComicBook = m_Config.GamesRequiredToUnlockComicbook[comicbookToUnlockCount];

                    // The float cast keeps 4 of 8 games at 0.5 instead of integer 0, and Clamp01
                    // holds the ratio at 1 once more games than required were played.
                    return Mathf.Clamp01((float)NumberOfMicroGamesCompletedSinceLastComicBook/NumberOfGamesToCompleteForComicBook);
                }
                else
                {
                    // A negative index, with fewer unlocks than free comics, or an index at or
                    // above the total game count reports the bar as full.
                    return 1.0f;
                }
            }
        }

        public int NumberOfMicroGamesCompletedSinceLastComicBook { get; private set; }
        /// <summary>
        /// Written only as a side effect of reading CurrentProgressionRatio, so it stays 0 until
        /// that getter has run once.
        /// </summary>
        public int NumberOfGamesToCompleteForComicBook  { get; private set; }

        public int NumberOfUnlockedComicBooks
        {
            get
            {
                // Only IDs still listed in the configuration are counted, so removing a comic from
                // the configuration lowers this count without touching the save.
                return m_ComicBooksUnlocked.Count(x => !IsComicBookGoneFromConfig(x));
            }
        }

        // Determines whether this is a first boot or not.
        public bool IsFirstTimeInitialized
        {
            get
            {
                // Also true when every saved unlock has left the configuration, which makes
                // Initialize grant the launch comics again.
                return NumberOfUnlockedComicBooks == 0;
            }
        }
        public string ComicBooksUnlockedString
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // Every entry, including the last, is followed by ", ", and entries no longer in
                // the configuration are included; an empty list gives an empty string.
                foreach (string comic in m_ComicBooksUnlocked)
                {
                    builder.Append(comic);
                    builder.Append(", ");

                }
                return builder.ToString();
            }
        }
        public int MicroGameCount
        {
            get
            {
                int count = 0;
                // Sums the length of every character's list, so an ID listed under two characters
                // is counted twice.
                foreach (KeyValuePair<string, List<string>> pair in m_Config.UnlockProgression)
                {
                    count += pair.Value.Count;
                }

                return count;
            }
        }

        public List<string> OnBoardingForcedMicroGames
        {
            get
            {
                List<string> microGames = m_Config.OnboardingForcedMicroGames;
                if (microGames != null )
                {
                    // Returns a copy so callers can modify the result without changing the
                    // configuration; a missing list gives an empty one.
                    return new List<string>(microGames);
                }
                return new List<string>();
            }
        }

        /// <summary>
        /// Set when a token is spent on a locked character's comic; it is not saved and only makes
        /// GetMicroGamesSpritesForCharacter show that comic as unlocked.
        /// </summary>
        public string UpsellingComicBook { get; set; }

        #region Public Methods

        /// <summary>
        /// Walks the character's configured list, so saved IDs outside it are ignored, and a
        /// character missing from the configuration yields 0.
        /// </summary>
        public int GetUnlockedComicBookCountForCharacter(MicroGames.eCharacterName character)
        {
            int count = 0;
            string charKey = character.ToString();

            // Ensure character key exists
            if (m_Config.UnlockProgression.ContainsKey(charKey))
            {
                List<string> miniGames = m_Config.UnlockProgression[charKey];
                // Iterate mini game for current character
                for (int i = 0; i < miniGames.Count; i++)
                {
                    if (IsComicBookUnlocked(miniGames[i]))
                    {
                        count++;
                    }
                }
                
            }
            return count;
        }

        /// <summary>
        /// The counter is not saved here; SaveRunProgress persists it, and a LoadProgression call
        /// made before that overwrites the increment.
        /// </summary>
        public void OnMicroGameCompleted()
        {
            NumberOfMicroGamesCompletedSinceLastComicBook++;

            // Check only once the progression didn't already reach the max.
            if (CurrentProgressionRatio >= 1.0f && NumberOfComicBooksToAward == 0)
                NumberOfComicBooksToAward++;
        }

        /// <summary>
        /// Does nothing without a token. When everything is collected the stored target is empty,
        /// UnlockComicBook ignores it, and the token is kept.
        /// </summary>
        public void UnlockNextComicBook()
        {
            if (NumberOfComicBooksToAward > 0)
            {
                string nextComicBookToUnlock = GetNextGameToUnlock(false);

                // Is the character state to unlock already unlock ?
                MicroGames.eCharacterName currentChar = GetCharacterForMiniGame(nextComicBookToUnlock);
                bool characterUnlocked = Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(currentChar);
                // A comic whose character is still locked is passed as an upsell, so the token is
                // spent but the comic is not added to the unlocked list.
                UnlockComicBook(nextComicBookToUnlock, !characterUnlocked);
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the stored ID.
        /// </summary>
        public bool IsComicBookUnlocked(string comicBookName)
        {
            return m_ComicBooksUnlocked.Contains(comicBookName);
        }
        
        public void UnlockComicBook(string nextComicBookToUnlock, bool isUpsell = false)
        { 
            if (!string.IsNullOrEmpty(nextComicBookToUnlock))
            {
                // Set before the list grows, so the reported count excludes the comic being
                // unlocked now.
                LandanoTelemetry.SetUserProperty(CYLAVELSaveDataHandler.TELEMETRY_NUMBER_OF_COMICS_OWNED, NumberOfUnlockedComicBooks.ToString());

                // The counter restarts on upsells too, so progress toward the next comic begins
                // again either way.
                NumberOfMicroGamesCompletedSinceLastComicBook = 0;
                SaveManager.Instance.Save(SAVE_KEY_NB_MICROGAMES_COMPLETED_SINCE_LAST_REWARD, NumberOfMicroGamesCompletedSinceLastComicBook); // Reset counter no matter the outcome.
                // Clamped at 0, so calls that spend no token, such as launch or free unlocks,
                // leave it at 0 rather than going negative.
                NumberOfComicBooksToAward = Mathf.Max(0, --NumberOfComicBooksToAward);
                SaveManager.Instance.Save(SAVE_KEY_NUMBER_OF_COMIC_BOOKS_TO_AWARD, NumberOfComicBooksToAward);

                if (!isUpsell)
                {
                    // The list is appended without a duplicate check and saved immediately; the
                    // character saved afterwards biases the next pick away from it.
                    m_ComicBooksUnlocked.Add(nextComicBookToUnlock);
                    SaveManager.Instance.Save(SAVE_KEY_COMIC_BOOKS_UNLOCKED, JsonConvert.SerializeObject(m_ComicBooksUnlocked));
                    // Update new games
                    MicroGameSaveDataHandler.AddNewlyUnlockedMicroGame(nextComicBookToUnlock);
                    // Save Character Unlock for bias
                    SaveManager.Instance.Save(SAVE_KEY_PREVIOUS_CHARACTER_COMIC_UNLOCK , GetCharacterForMiniGame(nextComicBookToUnlock).ToString());

                }
                else
                {
                    // Kept only in memory; nothing is added to the unlocked list or saved for the
                    // upsold comic.
                    UpsellingComicBook = nextComicBookToUnlock;
                }

                // Save run progress to be able to make it up during upsell
                SaveRunProgress();

                // Reset Next game to forced
                GetNextGameToUnlock(true);
            }   
        }

        /// <summary>
        /// Undoes an unlock: the comic is removed, the counter restarts and a token is given back,
        /// so the next UnlockNextComicBook can award a comic at once.
        /// </summary>
        public void LockComicBook(string comic)
        {
            if (!string.IsNullOrEmpty(comic) && IsComicBookUnlocked(comic))
            {
                // reset progression
                NumberOfMicroGamesCompletedSinceLastComicBook = 0;
                SaveManager.Instance.Save(SAVE_KEY_NB_MICROGAMES_COMPLETED_SINCE_LAST_REWARD, NumberOfMicroGamesCompletedSinceLastComicBook);
                // remove from list
                m_ComicBooksUnlocked.Remove(comic);
                SaveManager.Instance.Save(SAVE_KEY_COMIC_BOOKS_UNLOCKED, JsonConvert.SerializeObject(m_ComicBooksUnlocked));
                // add an unlock comicbook token
                NumberOfComicBooksToAward++;
                SaveManager.Instance.Save(SAVE_KEY_NUMBER_OF_COMIC_BOOKS_TO_AWARD , NumberOfComicBooksToAward);

                // save PLayerPreference
                SaveRunProgress();
                
                // Update Comic To unlock next
                GetNextGameToUnlock(true);
                
            }
        }

        /// <summary>
        /// The stored target is the source of truth: without isForced, a stored target still
        /// present in the configuration is returned unchanged. An empty value also counts as gone
        /// from the configuration, since no list contains it.
        /// </summary>
        public string GetNextGameToUnlock(bool isForced)
        {
            string nextGameToUnlock = SaveManager.Instance.Load(SAVE_KEY_NEXT_GAME_TO_UNLOCK, string.Empty);
            bool needToPickNewGame = String.IsNullOrEmpty(nextGameToUnlock);

            bool comicBookGoneFromConfig = IsComicBookGoneFromConfig(nextGameToUnlock);
            
            // We already unlocked everything
            if(HasCollectedEverything())
            {
                // Clearing the key makes the empty result persist until something is locked again.
                SaveManager.Instance.Save(SAVE_KEY_NEXT_GAME_TO_UNLOCK, string.Empty);
                
                return string.Empty;
            }
            
            if (isForced
                || needToPickNewGame
                || comicBookGoneFromConfig)
            {
                Dictionary<string, int> characterToProgression = new Dictionary<string, int>();
                int minCount = int.MaxValue;
                foreach (var character in m_Config.UnlockProgression)
                {
                    // Enum.Parse throws if a configuration key does not match an eCharacterName
                    // member.
                    MicroGames.eCharacterName charKey    = (MicroGames.eCharacterName)Enum.Parse(typeof(MicroGames.eCharacterName), character.Key);
                    // Find how many comicbooks needs to be unlocked.
                    bool characterUnlocked               = Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(charKey);

                    if (characterUnlocked)
                    {
                        // Only unlocked characters take part; for each, count its unlocked comics
                        // that are still configured, and track the lowest count.
                        int unlockCountForCharacter      = m_ComicBooksUnlocked.Count(x => character.Value.Contains(x) && !IsComicBookGoneFromConfig(x));

                        characterToProgression[character.Key]    = unlockCountForCharacter;
                        if (unlockCountForCharacter < minCount)
                        {
                            minCount = unlockCountForCharacter;
                        }
                    }
                }

                // From previous, find unlocked games
                List<String> gamesToForce            = new List<string>();
                List<String> gamesToForceFromPrev    = new List<string>();

                string previousUnlockedCharacter     = SaveManager.Instance.Load(SAVE_KEY_PREVIOUS_CHARACTER_COMIC_UNLOCK, (string)null);
                // Keeps the characters tied at the lowest count; with no unlocked characters the
                // dictionary is empty and both lists stay empty.
                foreach (KeyValuePair<string, int> count in characterToProgression.Where(x => x.Value <= minCount))
                {
                    foreach (string microGame in m_Config.UnlockProgression[count.Key])
                    {
                        if (!IsComicBookUnlocked(microGame))
                        {
                            // Avoid forcing same character than previous one before bias
                            if (count.Key == previousUnlockedCharacter)
                            {
                                gamesToForceFromPrev.Add(microGame);
                            }
                            else
                            {
                                gamesToForce.Add(microGame);
                            }
                            // Only the first locked comic in configuration order is taken per
                            // character, so each character progresses through its list in order.
                            // Example: A and B both at 2, previous A; A's third comic goes to the
                            // fallback list and B's third is picked.
                            break;
                        }    
                    }
                }

                // set next game to unlock
                SaveManager.Instance.Save(SAVE_KEY_NEXT_GAME_TO_UNLOCK, string.Empty);
                // pick a random game to unlock between all games having minCount
                if (gamesToForce.Count > 0)
                {
                    // Random.Range with int bounds excludes the upper bound, giving an index from
                    // 0 to Count - 1.
                    SaveManager.Instance.Save(SAVE_KEY_NEXT_GAME_TO_UNLOCK, gamesToForce[UnityEngine.Random.Range(0, gamesToForce.Count)]);
                }
                else if (gamesToForceFromPrev.Count > 0)
                {
                    SaveManager.Instance.Save(SAVE_KEY_NEXT_GAME_TO_UNLOCK, gamesToForceFromPrev[UnityEngine.Random.Range(0, gamesToForceFromPrev.Count)]);
                }
                else
                {
                    // Reached when no lowest-count character has a comic left, so the target
                    // becomes the first comic of a locked character, which UnlockNextComicBook
                    // then treats as an upsell.
                    string firstComicBookOfLockedCharacter = GetFirstComicBookForNextLockedCharacter();
                    SaveManager.Instance.Save(SAVE_KEY_NEXT_GAME_TO_UNLOCK, firstComicBookOfLockedCharacter);
                }
            }
            // Reads back from the store, so the result is always the persisted value.
            return SaveManager.Instance.Load(SAVE_KEY_NEXT_GAME_TO_UNLOCK, string.Empty);
        }

        public bool HasCollectedEverything()
        {
            // Compares configured unlocks against the summed list lengths from MicroGameCount.
            return NumberOfUnlockedComicBooks == MicroGameCount;
        }

        public MicroGames.eCharacterName GetCharacterForMiniGame(string game)
        {
            // The first character in dictionary enumeration order whose list contains the game
            // wins.
            foreach (KeyValuePair<string, List<string>> pair in m_Config.UnlockProgression)
            {
                if (pair.Value.Contains(game))
                {
                    return (MicroGames.eCharacterName)Enum.Parse(typeof(MicroGames.eCharacterName), pair.Key);
                }
            }
            if (!String.IsNullOrEmpty(game))
            {
                DCDebudge.LogError("CYLAVEL.Menu", "Oups we couldn't parse the character for the game " + game);
            }
            // An unknown game logs an error, an empty or null one does not, and both return this
            // fixed character.
            return MicroGames.eCharacterName.BAT_GIRL;
        }
        /// Return a list [1..n] where a position (1 for example) is already unlocked;
        /// the index of the microgame in position of index 1 should be retrieved.
        public List<string> GetMicroGamesSpritesForCharacter(MicroGames.eCharacterName character)
        {
            // Builds one sprite key per configured slot, in list order: unlocked or upsold slots
            // get their microgame's comic sprite, and locked slots get the character's high-res
            // cover. A character not in the configuration returns null.
            string key = character.ToString();

            if (m_Config.UnlockProgression.ContainsKey(key))
            {
                List<string> microgames                     = m_Config.UnlockProgression[key];

                List<MicroGames.MicroGameData> microDatas   = MicroGameProvider.MicroGameList.MicroGames; 
                List<string> result                         = new List<string>();

                for (int i=0; i < microgames.Count; ++i)
                {
                    bool isUpsellingMicroGame = UpsellingComicBook == microgames[i];

                    if (IsComicBookUnlocked(microgames[i]) || isUpsellingMicroGame)
                    {
                        MicroGames.MicroGameData micro = microDatas.Find(x => x.MicroGameID == microgames[i]);
                                
                        if (micro != null)
                        {
                            result.Add(micro.ComicBookSpriteKey);
                        }
                        else 
                        {
                            // A configured ID with no microgame data falls back to the first
                            // microgame's sprite; an empty data list would make this index throw.
                            result.Add(microDatas[0].ComicBookSpriteKey);
                        }
                    }
                    else
                    {
                        result.Add(ComicBookUtility.GetComicSpriteNameForCharacter(character, true));
                    }
                }

                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Tops a character up to ComicBookCountOnCharacterUnlock comics. E.g. with 3 required and
        /// 1 unlocked, the first entry is dropped by position and the next two are unlocked. Each
        /// UnlockComicBook call also resets the counter and re-picks the target.
        /// </summary>
        public void UnlockFreeComicsForCharacter(MicroGames.eCharacterName character)
        {
            // Check how many comic are already unlocked
            int unlockedCount = GetUnlockedComicBookCountForCharacter(character);
            // Check how many comic needs to be unlock on launch
            // Get the comic name lit actually
            List<string> comicsToUnlock = new List<string>(GetMicroGamesForCharacter(character));
            
            // Skip comics already unlocked
            if (unlockedCount > 0)
            {
                // Skips entries by count, taking the unlocked comics to be the first ones in
                // configuration order; the copy above keeps this from editing the configuration's
                // own list.
                comicsToUnlock.RemoveRange(0, unlockedCount);
            }
        
            for (; unlockedCount < m_Config.ComicBookCountOnCharacterUnlock; ++unlockedCount)
            {
                // Character may already be partially unlocked
                UnlockComicBook(comicsToUnlock[0]);
                // delete first item
                comicsToUnlock.RemoveAt(0);
                
            }
        }

        public List<string> GetMicroGamesForCharacter(MicroGames.eCharacterName character)
        {
            string key = character.ToString();
            // Returns the configuration's own list, so callers that modify it change the
            // configuration.
            return m_Config.UnlockProgression.ContainsKey(key) ? m_Config.UnlockProgression[key] : null;
        }

        public void SaveRunProgress()
        {
            SaveManager.Instance.Save(SAVE_KEY_NUMBER_OF_COMIC_BOOKS_TO_AWARD, NumberOfComicBooksToAward);
            SaveManager.Instance.Save(SAVE_KEY_NB_MICROGAMES_COMPLETED_SINCE_LAST_REWARD, NumberOfMicroGamesCompletedSinceLastComicBook);
        }

        /// <summary>
        /// Overwrites the in-memory counters with the saved ones, discarding increments not yet
        /// written by SaveRunProgress.
        /// </summary>
        public void LoadProgression()
        {
            NumberOfComicBooksToAward                     = SaveManager.Instance.Load(SAVE_KEY_NUMBER_OF_COMIC_BOOKS_TO_AWARD, 0);
            NumberOfMicroGamesCompletedSinceLastComicBook = SaveManager.Instance.Load(SAVE_KEY_NB_MICROGAMES_COMPLETED_SINCE_LAST_REWARD , 0);
        }
                
        public int GetIndexForComicBook(string comicBook)
        {
            MicroGames.eCharacterName character = GetCharacterForMiniGame(comicBook);
            // An unknown game resolves to the fallback character, so the result is -1, or
            // KeyNotFoundException if that character has no configured list.
            return m_Config.UnlockProgression[character.ToString()].IndexOf(comicBook);
        }

        public void ResetToDefault()
        {
            SaveManager.Instance.Remove(SAVE_KEY_NB_MICROGAMES_COMPLETED_SINCE_LAST_REWARD);
            SaveManager.Instance.Remove(SAVE_KEY_NUMBER_OF_COMIC_BOOKS_TO_AWARD);
            SaveManager.Instance.Remove(SAVE_KEY_COMIC_BOOKS_UNLOCKED);
            SaveManager.Instance.Remove(SAVE_KEY_NEXT_GAME_TO_UNLOCK);
            SaveManager.Instance.Remove(SAVE_KEY_PREVIOUS_CHARACTER_COMIC_UNLOCK);

            m_ComicBooksUnlocked = new List<string>();
            // With the list emptied, Initialize sees a first run and grants the launch comics
            // again.
            Initialize();
        }       
        #endregion


        #region Protected Methods

        protected override void Initialize()
        {
            base.Initialize();
            // The configuration must be loaded before anything below, since every count and lookup
            // reads m_Config.
            m_Config = Singleton<ConfigLoader>.Instance.ComicBookProgression.ConfigData;
            MicroGameProvider = new MicroGames.MicroGameDataProvider();
            
            NumberOfComicBooksToAward        = SaveManager.Instance.Load(SAVE_KEY_NUMBER_OF_COMIC_BOOKS_TO_AWARD, 0);
            m_ComicBooksUnlocked             = JsonConvert.DeserializeObject<List<String>>(SaveManager.Instance.Load(SAVE_KEY_COMIC_BOOKS_UNLOCKED, string.Empty));

            if (m_ComicBooksUnlocked == null)
            {
                // Newtonsoft returns null for the empty default string, so a missing save becomes
                // an empty list here.
                m_ComicBooksUnlocked = new List<string>();
            }
            LoadProgression();
            if (IsFirstTimeInitialized)
            {
                OnFirstInitialize();
            }
            // Makes sure a valid target is stored before any UI asks for it.
            GetNextGameToUnlock(false);
        }

        protected bool IsComicBookGoneFromConfig(string gameToUnlock)
        {
            foreach (KeyValuePair<string, List<string>> pair in m_Config.UnlockProgression)
            {
                // Null or empty names match nothing and are reported as gone.
                if (pair.Value.Contains(gameToUnlock))
                {
                    return false;
                }
            }
            return true;
        }

        protected void OnFirstInitialize()
        {
            foreach(KeyValuePair<string, int> pair in m_Config.NumberOfComicBooksUnlockedOnLaunch)
            {
                string character = pair.Key;
                for ( int i = 0; i < pair.Value; i++)
                {
                    // Unlocks the first N configured comics per character; an N larger than the
                    // list throws.
                    UnlockComicBook(m_Config.UnlockProgression[character][i]);
                } 
            }

            // Each UnlockComicBook above marked its comic as newly unlocked; clearing the list
            // keeps launch comics from showing as new.
            MicroGameSaveDataHandler.NewlyUnlockedMicroGames = string.Empty;
        }

        protected string GetFirstComicBookForNextLockedCharacter()
        {
            List<MicroGames.eCharacterName> availableCharacters = GetLockedCharacters();
            string result = null;

            if (availableCharacters.Count > 0)
            {
                // What character did we last picked
                int nextCharacterToUnlockUpsellIndex = SaveManager.Instance.Load(ComicBookDataManager.SAVE_KEY_PREVIOUS_LOCKED_CHARACTER_UPSOLD,-1);
                
                // Iterate from last picked upsell
                int charIndex = nextCharacterToUnlockUpsellIndex;
                // Round-robin over locked characters starting after the saved index. E.g. locked
                // [X, Y, Z] with 0 saved picks Y and saves 1; the next call picks Z. A saved index
                // beyond the list wraps to 0.
                while (result == null)
                {
                    charIndex++;
                    if (charIndex >= availableCharacters.Count)
                    {
                        charIndex = 0;
                    }
                    
                    // With one locked character the same index is allowed again, otherwise the
                    // loop could never end.
                    bool skipIndexOfLastPicked = availableCharacters.Count <= 1 || (charIndex != nextCharacterToUnlockUpsellIndex);

                    if (skipIndexOfLastPicked)
                    {
                        result = GetMicroGamesForCharacter(availableCharacters[charIndex])[0];
             
                        SaveManager.Instance.Save(ComicBookDataManager.SAVE_KEY_PREVIOUS_LOCKED_CHARACTER_UPSOLD,  charIndex);
                    }
                }
            }

            return result;
        }

        protected List<MicroGames.eCharacterName> GetLockedCharacters()
        {
            List<MicroGames.eCharacterName> result = new List<MicroGames.eCharacterName>();
            
            // Enum declaration order, so the saved upsell index maps to the same character only
            // while the set of locked characters is unchanged.
            foreach (MicroGames.eCharacterName character in Enum.GetValues(typeof(MicroGames.eCharacterName)))
            {
                if (!Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(character))
                {
                    result.Add(character);
                }
            }

            return result;
        } 

        /// Returns the number of free comics based on unlocked charachters
        protected int NumberOfFreeComics()
        {
            int result = 0;
            int countAlreadyUnlocked = 0;
            // First add the comicbooks we already unlocked on launch
            foreach (string characterName in m_Config.NumberOfComicBooksUnlockedOnLaunch.Keys)
            {
                result += m_Config.NumberOfComicBooksUnlockedOnLaunch[characterName];
                countAlreadyUnlocked++;
            }

            // E.g. launch {A: 2, B: 1} gives 3 from 2 characters; with 4 characters unlocked and 3
            // per character, 2 × 3 = 6 more, total 9.
            int minComicsUnlocked = m_Config.ComicBookCountOnCharacterUnlock;
            // Then add the minimum of comic for each unlocked character
            int currentSeenChar = Landano.CYLAVEL.Common.CYLAVELSaveDataHandler.CharacterUnlockCount - countAlreadyUnlocked;

            result += currentSeenChar * minComicsUnlocked;

            // A negative total, from fewer unlocked characters than launch entries, is raised to 0
            // by the lower bound.
            return Mathf.Clamp(result, 0,result);
        }
        #endregion
    }
}
