/*
 * Chooses which microgames a run plays and keeps the next few ready to show. InitializeSelection
 * creates one inactive controller per unlocked game and builds the run's bag, whose order is drawn
 * with a seeded Random. InitializeMicroGames fills a queue of BufferSize entries from the bag,
 * starts async loads of their visuals prefabs, and calls back once the front entry has its
 * instance. GetNextMicroGame pops the front and refills, reshuffling the bag when it runs low.
 * ReleaseMicroGame hands a finished game's instance to a queued entry with the same path, or
 * disposes the load handle. Each bag is saved so the next run can limit repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelraTia.SeededRandom;
using Landano.Assets;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.CYLAVELExtentions;
using Landano.CYLAVEL.MicroGames;
using Landano.CYLAVEL.Configurations;
using Landano.CYLAVEL.ComicBookSystem;
using UnityEngine;
using Random = TelraTia.SeededRandom.Random;

namespace Landano.CYLAVEL.GameScene
{
    public class MicroGameSelector : MonoBehaviour, ISeed
    {
        /// <summary>
        /// Pairs a game's data with its controller context and, once loaded, its visuals instance.
        /// It is a struct, so an entry read from m_Queue is a copy and must be written back after
        /// it is changed.
        /// </summary>
        public struct sMicroGamePrefab
        {
            public MicroGameData Data;
            public MicroGameContext Context;
            public GameObject VisualsPrefabInstance;

            public sMicroGamePrefab(MicroGameData data, MicroGameContext context)
            {
                Data = data;
                VisualsPrefabInstance = null;
                Context = context;
            }
        }

        #region Constants

        /// <summary>
        /// Both strings are removed by FormatResourcePath, because Resources.Load takes a path
        /// relative to a Resources folder and without an extension.
        /// </summary>
        private const string ASSET_RESOURCE_FOLDER = "Assets/Resources/";
        private const string PREFAB_ASSET_KEY = ".prefab";

        private const string NO_MICROGAME_ERROR_MSG = "There are no available microgames to select from!";
        private const string EMPTY_QUEUE_ERROR_MSG = "There are no microgames in the queue!";
        private const string PREFAB_NOT_LOADED_ERROR_MSG_FORMAT = "The prefab '{0}' could not be loaded!";
        private const string CANNOT_FIND_HANDLE_WARNING_MSG_FORMAT = "Could not find handle to unload for key {0}";

        #endregion

        /// <summary>
        /// Selection limits read in InitializeSelection; BagRandomSize, BufferSize,
        /// NoSameGameInLast and the caps used below all come from here.
        /// </summary>
        GameRunConfig.sGameSelectionConfig m_Configs;
        /// <summary>
        /// Static, so it is built once on first use and shared by every selector. Each inner list
        /// is one group of IDs, and no two IDs of a group may share a bag.
        /// </summary>
        static List<List<string>> IllegalPairingsList;

        /// <summary>
        /// Controller contexts keyed by MicroGameID. Dictionary.Add throws on a duplicate ID, and
        /// InitializeSelection does not clear this dictionary, so Release has to run before the
        /// same games are initialized again.
        /// </summary>
        private Dictionary<string, MicroGameContext> m_MicroGameContextList = new Dictionary<string, MicroGameContext>();
        private List<MicroGameData> m_UnlockedGames = new List<MicroGameData>();

        // Variables for random bag shuffle selection
        private List<MicroGameData> m_OriginalBag = new List<MicroGameData>();
        /// <summary>
        /// Remaining draw order for the run. FillQueue takes from index 0, and ReShuffleBag tops it
        /// up from m_OriginalBag, which holds the run's full selection.
        /// </summary>
        private List<MicroGameData> m_CurrentBag = new List<MicroGameData>();
        /// <summary>
        /// Games about to be played, front first, kept at BufferSize entries so their visuals can
        /// load before they are needed.
        /// </summary>
        private List<sMicroGamePrefab> m_Queue = new List<sMicroGamePrefab>();
        /// <summary>
        /// One load handle per resource path; LoadPrefab reuses an existing handle, and
        /// DisposePrefabHandle removes it.
        /// </summary>
        private List<IAssetHandle<GameObject>> m_PrefabHandles = new List<IAssetHandle<GameObject>>();
        /// <summary>
        /// Invoked once, when the front queue entry receives its visuals instance, and then
        /// cleared.
        /// </summary>
        private Action m_OnInitialized;
        /// <summary>
        /// GenerateBag adds the newly unlocked games that made it into the bag; this code only ever
        /// adds to the list.
        /// </summary>
        public List<MicroGameData> SelectedNewlyUnlockedMicroGames= new List<MicroGameData>();

        public Random Random { get; private set; }
        /// <summary>
        /// Reads the bag, not the queue, so this is the game FillQueue will add next, behind the
        /// games already queued.
        /// </summary>
        public MicroGameData NextMicroGameData => PeekNextMicroGame();
        /// <summary>
        /// If the bag is empty, the first call logs the error and returns null, and the result is
        /// false.
        /// </summary>
        public bool IsNextMicroGameNewlySelected => NextMicroGameData != null && SelectedNewlyUnlockedMicroGames
            .Exists(x => x.MicroGameID == NextMicroGameData.MicroGameID);
        public int MaxDifficultyIncrease
        {
            get
            {
                return m_Configs.MaxDifficultyIncreasePerMicroGames;
            }
        }

        /// <summary>
        /// Must run before InitializeMicroGames, because FillQueue needs m_Configs, the contexts
        /// and the bag built here. Controller prefabs are loaded synchronously from Resources and
        /// instantiated inactive under this object.
        /// </summary>
        public void InitializeSelection(List<MicroGameData> unlockedMicroGames)
        {
            m_Configs = Singleton<ConfigLoader>.Instance.GameRunConfig.ActiveConfigs.MicroGameSelectionConfig;

            m_UnlockedGames.Clear();
            m_Queue.Clear();

            for (int x = 0; x < unlockedMicroGames.Count; ++x)
            {
                // ControllerPrefabPath is a full asset path such as "Assets/Resources/X.prefab",
                // and it is trimmed to "X" for Resources.Load.
                GameObject microGameControllerPrefab = Instantiate(Resources.Load<GameObject>(FormatResourcePath(unlockedMicroGames[x].ControllerPrefabPath)));
                microGameControllerPrefab.transform.parent = transform;

                MicroGameContext context = microGameControllerPrefab.GetComponent<MicroGameContext>();
                context.gameObject.SetActive(false);

                m_MicroGameContextList.Add(unlockedMicroGames[x].MicroGameID, context);
                m_UnlockedGames.Add(unlockedMicroGames[x]);
            }

            // The Random has to exist before GenerateBag, which shuffles with it.
            Random = Root.GetRandomInstance(this);
            GenerateBag();
        }

        public void InitializeMicroGames(Action onInitialized = null)
        {
            m_OnInitialized = onInitialized;
            FillQueue();
        }

        /// <summary>
        /// Disposes every load handle and destroys every controller object; the queue and both bags
        /// are left as they are.
        /// </summary>
        public void Release()
        {
            // When using ResourceHandles, remember to Dispose them on release!
            for (int i = 0; i < m_PrefabHandles.Count; ++i)
            {
                m_PrefabHandles[i].Dispose();
            }
            m_PrefabHandles.Clear();

            foreach (var vKVP in m_MicroGameContextList)
            {
                Destroy(vKVP.Value.gameObject);
            }

            m_MicroGameContextList.Clear();
        }

        public void SeedRandom(Random random)
        {
        }

        public int GetSeedOffset()
        {
            return 0;
        }

        /// <summary>
        /// Returns a default struct, with null Data and Context, when the queue is empty. Otherwise
        /// it removes the front and refills the queue to BufferSize, which can start new loads.
        /// </summary>
        public sMicroGamePrefab GetNextMicroGame(int numGamesCompleted)
        {
            if (m_Queue.Count == 0)
            {
                DCDebudge.LogError("CYLAVEL.GameScene", EMPTY_QUEUE_ERROR_MSG);
                return new sMicroGamePrefab();
            }

            sMicroGamePrefab nextGame = m_Queue[0];
            m_Queue.RemoveAt(0);

            FillQueue();

            return nextGame;
        }
        
        public MicroGameData PeekNextMicroGame()
        {
            if (m_CurrentBag.Count == 0)
            {
                DCDebudge.LogError("CYLAVEL.GameScene", EMPTY_QUEUE_ERROR_MSG);
                return null;
            }

            return m_CurrentBag[0];
        }

        /// <summary>
        /// Deactivates the finished controller, then decides whether its visuals instance and load
        /// handle are still needed by a queued entry.
        /// </summary>
        public void ReleaseMicroGame(sMicroGamePrefab microGamePrefab)
        {
            microGamePrefab.Context.ReleaseMicroGame();
            microGamePrefab.Context.gameObject.SetActive(false);

            for (int x = 0; x < m_Queue.Count; ++x)
            {
                // A queued entry holding the same instance still needs it, so nothing is disposed.
                // This also matches when both instances are null.
                if (m_Queue[x].VisualsPrefabInstance == microGamePrefab.VisualsPrefabInstance)
                {
                    // Objects already loaded in the queue are only failed to be destroyed
                    return;
                }
                else if (m_Queue[x].Data.RelativeResourcesPath.CompareTo(microGamePrefab.Data.RelativeResourcesPath) == 0)
                {
                    // The finished instance is parked inactive under this object and given to the
                    // waiting entry, and the handle stays loaded.
                    if (m_Queue[x].VisualsPrefabInstance == null)
                    {
                        // In case that an object that needs to be loaded for another MicroGameData happened to have the same path
                        GameObject gameObject = microGamePrefab.VisualsPrefabInstance;
                        gameObject.transform.parent = transform;
                        gameObject.SetActive(false);

                        // The struct copy is changed and then written back into the queue.
                        sMicroGamePrefab gamePrefab = m_Queue[x];
                        gamePrefab.VisualsPrefabInstance = gameObject;
                        m_Queue[x] = gamePrefab;
                        return;
                    }
                }
            }

            // Only unload prefab's that are no longer needed
            DisposePrefabHandle(microGamePrefab.Data.RelativeResourcesPath);
        }

        /// <summary>
        /// Lists the selection config and the run's full bag, in bag order.
        /// </summary>
        public string GetDebugInformation()
        {
            var randomSeededBag = $"GameSelectionConfig:\n{m_Configs.ToString()}";
            var selectedGames = "Run's Game Selection:\n";
            foreach (var game in m_OriginalBag)
            {
                selectedGames += $"{game.MicroGameID}\n";
            }

            return $"{randomSeededBag}\n{selectedGames}";
        }

        #region Internals

        /// <summary>
        /// Builds m_OriginalBag from a shuffled copy of the unlocked games. On the first selection
        /// ever, onboarding games are forced in. Newly unlocked games follow, up to the configured
        /// count, and then the shuffled fill runs until BagRandomSize. The mechanic cap applies in
        /// the later steps, but not to forced games.
        /// </summary>
        private void GenerateBag()
        {
            if (m_UnlockedGames.Count == 0)
            {
                DCDebudge.LogError("CYLAVEL.GameScene", NO_MICROGAME_ERROR_MSG);
                return;
            }

            m_CurrentBag.Clear();
            m_OriginalBag.Clear();

            // Counts games per mechanic type in the bag. Every enum value starts at 0, so the
            // indexing below always finds its key.
            Dictionary<eMechanicType, int> gameMechanicCounters = new Dictionary<eMechanicType, int>();
            foreach (eMechanicType enumValue in Enum.GetValues(typeof(eMechanicType)))
            {
                gameMechanicCounters.Add(enumValue, 0);
            }

            List<MicroGameData> unlockedMicroGames = new List<MicroGameData>(m_UnlockedGames);
            // This single shuffle sets the order in which the fill loop below considers games.
            unlockedMicroGames.Shuffle(Random);

            // if is first microgame selection, force micro games for onboarding
            if (MicroGameSaveDataHandler.IsFirstMicroGameSelection)
            {
                // Cleared at once, so onboarding games are forced only in the first bag generated
                // after the save data is reset.
                MicroGameSaveDataHandler.IsFirstMicroGameSelection = false;

                // Forced games ignore the mechanic cap and the bag size. A forced ID that is not
                // unlocked is logged and skipped.
                List<string> microGamesToForce = SingletonComponent<ComicBookDataManager>.Instance.OnBoardingForcedMicroGames;
                foreach (string id in microGamesToForce)
                {
                    MicroGameData unlockedMicroGameToForce = unlockedMicroGames.Find(x => x.MicroGameID == id);
                    if (unlockedMicroGameToForce != null)
                    {
                        unlockedMicroGames.Remove(unlockedMicroGameToForce);
                        m_OriginalBag.Add(unlockedMicroGameToForce);
                        gameMechanicCounters[unlockedMicroGameToForce.MechanicType]++;
                    }
                    else
                    {
                        DCDebudge.LogError($"Trying to force {id} for onboarding but the game is unavailable.");
                    }
                }
            }

            // add selected micro games first

            var newly = ComicBookUtility.GetNewlyUnlockedMicroGames();
            List<string> leftovers = new List<string>();
            int numSelectedNewlyUnlockedMicroGames = 0;
            // Each ID that is found leaves the pool either way. IDs over
            // MaxNumberOfNewlyUnlockedAdded or over their mechanic cap become leftovers. For
            // example, with a limit of 2 and IDs A, B and C within their caps, A and B go in and C
            // is a leftover.
            foreach (string id in newly)
            {
                MicroGameData unlockedMicroGame = unlockedMicroGames.Find(x => x.MicroGameID == id);
                if (unlockedMicroGame != null)
                {
                    unlockedMicroGames.Remove(unlockedMicroGame);

                    if (numSelectedNewlyUnlockedMicroGames >= m_Configs.MaxNumberOfNewlyUnlockedAdded ||
                        gameMechanicCounters[unlockedMicroGame.MechanicType] >= m_Configs.MaxGamePerMechanicsInBag)
                    {
                        leftovers.Add(id);
                    }
                    else
                    {
                        SelectedNewlyUnlockedMicroGames.Add(unlockedMicroGame);
                        // Removed from the stored list, so the game is not offered as new again.
                        MicroGameSaveDataHandler.RemoveNewlyUnlockedMicroGame(id);

                        numSelectedNewlyUnlockedMicroGames++;
                        m_OriginalBag.Add(unlockedMicroGame);
                        gameMechanicCounters[unlockedMicroGame.MechanicType]++;
                    }
                }
            }

            if (leftovers.Count > 0)
            {
                // Overwrites the whole stored list with the leftovers. With no leftovers, the list
                // keeps whatever remains after the removals above.
                SaveNewlyUnlockedLeftoverGames(leftovers.ToArray());
            }

            List<string> previousRunSelection = GetPreviousRunGameSelection();
            bool bagIsNotFull = true;
            bool moreGamesInBasePool = true;
            int numPreviousgamePerRun = 0;
            // Takes games from the shuffled pool until the bag reaches BagRandomSize or the pool
            // is empty. bagIsNotFull is only recomputed after an add, so at least one game is
            // added even if earlier steps already reached the size.
            while (moreGamesInBasePool && bagIsNotFull)
            {
                moreGamesInBasePool = unlockedMicroGames.Count > 0;
                if (!moreGamesInBasePool) break;

                MicroGameData gameData = unlockedMicroGames[0];
                unlockedMicroGames.RemoveAt(0);

                // Make sure that we skip mechanic already in the bag.
                if (gameData.MechanicType != eMechanicType.NONE &&
                    gameMechanicCounters[gameData.MechanicType] >= m_Configs.MaxGamePerMechanicsInBag)
                {
                    // Games of mechanic type NONE are never capped. Others past
                    // MaxGamePerMechanicsInBag are dropped for this bag, because they have already
                    // left the pool.
                    continue;
                }

                // Repeats from the previous run and illegal pairings are skipped only while the
                // bag plus the pool still reaches MinBagRandomSize. For example, with a minimum of
                // 6, 3 games in the bag and 2 left in the pool, 3+2=5 is below 6, so the game is
                // taken anyway.
                bool isPreviousGame = previousRunSelection.Contains(gameData.MicroGameID);
                if (m_OriginalBag.Count + unlockedMicroGames.Count >= m_Configs.MinBagRandomSize &&
                    isPreviousGame && numPreviousgamePerRun >= m_Configs.MaxRepeatsFromPreviousRun)
                {
                    // we have more next game to choose from and the next game is a previous game and we already have the max number of previous games in the run
                    continue;
                }

                // Checked only against games already in the bag, so a conflict with a game still
                // in the pool does not count here.
                bool hasIllegalPairing = CheckForIllegalPairings(gameData, m_OriginalBag);
                if (m_OriginalBag.Count + unlockedMicroGames.Count >= m_Configs.MinBagRandomSize &&
                    hasIllegalPairing)
                {
                    // We have more game to look for and there is a pairing conflict, look for alternatives first
                    continue;
                }

                // Add the list of microgames
                if (isPreviousGame)
                {
                    numPreviousgamePerRun++;
                }                

                m_OriginalBag.Add(gameData);
                gameMechanicCounters[gameData.MechanicType]++;
                bagIsNotFull = m_OriginalBag.Count < m_Configs.BagRandomSize;
            }

            // The first draw order is the bag's own order: forced games, then newly unlocked
            // games, then the shuffled fill.
            m_CurrentBag.AddRange(m_OriginalBag);

            // Read back by GetPreviousRunGameSelection when the next run's bag is generated.
            SaveRunGameSelection(m_OriginalBag);
        }

        private void ReShuffleBag()
        {
            List<MicroGameData> tempBag = new List<MicroGameData>(m_OriginalBag);
            tempBag.Shuffle(Random);

            m_CurrentBag.AddRangeUnique(tempBag);
        }

        /// <summary>
        /// Returns true if any group that contains the game's ID also contains an ID from gameList.
        /// Each check is a linear search, so the cost grows with the number of groups times the bag
        /// size.
        /// </summary>
        private bool CheckForIllegalPairings(MicroGameData gameData, List<MicroGameData> gameList)
        {
            if(IllegalPairingsList == null)
                SetupIllegalPairingsList();

            bool hasConflict = false;
            for (int i = 0; i < IllegalPairingsList.Count; i++)
            {
                if (IllegalPairingsList[i].Contains(gameData.MicroGameID))
                {
                    for (int j = 0; j < gameList.Count; j++)
                    {
                        if (IllegalPairingsList[i].Contains(gameList[j].MicroGameID))
                        {
                            hasConflict = true;
                            break;
                        }
                    }
                }

                if (hasConflict) break;
            }

            return hasConflict;
        }

        private void SetupIllegalPairingsList()
        {
            IllegalPairingsList = new List<List<string>>();
            // Each config string is one group split on commas, so "A,B,C" keeps A, B and C apart.
            // Pieces are not trimmed, so any spaces stay part of the IDs.
            string[] pairsList = Singleton<ConfigLoader>.Instance.GameRunConfig.GetIllegalPairings();
            foreach (var pair in pairsList)
                IllegalPairingsList.Add(new List<string>(pair.Split(',')));
        }

        /// <summary>
        /// Draws from the bag into the queue until the queue holds BufferSize entries, then starts
        /// loads for entries that still have no visuals.
        /// </summary>
        private void FillQueue()
        {
            if (m_UnlockedGames.Count == 0)
            {
                DCDebudge.LogError("CYLAVEL.GameScene", NO_MICROGAME_ERROR_MSG);
                return;
            }

            while (m_Queue.Count < m_Configs.BufferSize)
            {
                // Reshuffles when NoSameGameInLast or fewer games remain, before the front is
                // taken.
                if (m_CurrentBag.Count <= m_Configs.NoSameGameInLast)
                {
                    ReShuffleBag();
                }

                MicroGameData data = m_CurrentBag[0];

                // The context lookup throws if the ID got no controller in InitializeSelection.
                m_Queue.Add(new sMicroGamePrefab(data, m_MicroGameContextList[data.MicroGameID]));
                m_CurrentBag.RemoveAt(0);
            }

            PreloadBuffer();
        }

        /// <summary>
        /// LoadPrefab skips paths that already have a handle, so running this after each refill
        /// only starts loads for new paths.
        /// </summary>
        private void PreloadBuffer()
        {
            for (int x = 0; x < m_Queue.Count; ++x)
            {
                if (m_Queue[x].VisualsPrefabInstance == null)
                {
                    LoadPrefab(m_Queue[x].Data.RelativeResourcesPath);
                }
            }
        }

        private bool IsMicroGameLocked(MicroGameData data)
        {
            return !SingletonComponent<ComicBookDataManager>.Instance.IsComicBookUnlocked(data.MicroGameID);
        }

        #region Asset Loading

        /// <summary>
        /// Gives the new instance to the first queue entry with this path and no instance. A failed
        /// load is logged, and the entries stay empty.
        /// </summary>
        private void OnPrefabLoaded(IAssetHandle<GameObject> handle)
        {
            if (handle.Asset == null)
            {
                DCDebudge.LogErrorFormat("CYLAVEL.GameScene", PREFAB_NOT_LOADED_ERROR_MSG_FORMAT, handle.Key);
                return;
            }

            for (int x = 0; x < m_Queue.Count; ++x)
            {
                if (m_Queue[x].VisualsPrefabInstance == null)
                {
                    if (handle.Key.CompareTo(m_Queue[x].Data.RelativeResourcesPath) == 0)
                    {
                        sMicroGamePrefab gamePrefab = m_Queue[x];
                        gamePrefab.VisualsPrefabInstance = InstantiatePrefab(handle);

                        // set value
                        m_Queue[x] = gamePrefab;

                        // Only the front entry triggers the callback, because that is the game
                        // GetNextMicroGame returns first.
                        if (x == 0 && m_OnInitialized != null)
                        {
                            // Action must be held temporary for nullptr
                            // exception will be thrown
                            var action = m_OnInitialized;
                            m_OnInitialized = null;
                            action();
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps one handle per path. A path that is already loading or loaded is skipped, and a
        /// queued entry for it gets its instance through ReleaseMicroGame instead.
        /// </summary>
        private void LoadPrefab(string path)
        {
            IAssetHandle<GameObject> prefabHandle = m_PrefabHandles.Find(x => x.Key == path);
            if (prefabHandle != null)
            {
                return;
            }

            prefabHandle = SingletonComponent<AssetLoader>.Instance.LoadAssetAsync<GameObject>(path);
            // The handle is stored and subscribed before Load, so its completion is handled and it
            // can be disposed later.
            m_PrefabHandles.Add(prefabHandle);
            prefabHandle.Loaded += OnPrefabLoaded;
            prefabHandle.Load();
        }

        private GameObject InstantiatePrefab(IAssetHandle<GameObject> handle)
        {
            GameObject go = handle.Instantiate();
            go.transform.parent = transform;
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Disposes the handle for the key and removes it from the list; a missing handle only logs
        /// a warning.
        /// </summary>
        private void DisposePrefabHandle(string key)
        {
            IAssetHandle<GameObject> prefabHandle = m_PrefabHandles.Find(x => x.Key == key);
            if (prefabHandle != null)
            {
                prefabHandle.Dispose();
                m_PrefabHandles.Remove(prefabHandle);
            }
            else
            {
                DCDebudge.LogWarningFormat("CYLAVEL.GameScene", CANNOT_FIND_HANDLE_WARNING_MSG_FORMAT, key);
            }
        }

        #endregion

        private void SaveNewlyUnlockedLeftoverGames(string[] microGameIds /* separated by separator like `microGameId1;microGameId2` */)
        {
            string strToSave = string.Join(MicroGameSaveDataHandler.MICRO_GAME_ID_SEPARATOR_KEY.ToString(),
                microGameIds);
            MicroGameSaveDataHandler.NewlyUnlockedMicroGames = strToSave;
        }

        /// <summary>
        /// Writes each ID followed by the separator, so A and B give "A;B;".
        /// </summary>
        private void SaveRunGameSelection(List<MicroGameData> list)
        {
            string result = string.Empty;
            foreach (MicroGameData data in list)
            {
                result += data.MicroGameID;
                result += MicroGameSaveDataHandler.MICRO_GAME_ID_SEPARATOR_KEY;
            }

            MicroGameSaveDataHandler.PreviousRunGameSelection = result;
        }

        /// <summary>
        /// Empty pieces, such as the one after the trailing separator, are skipped, so "A;B;" gives
        /// A and B.
        /// </summary>
        private List<string> GetPreviousRunGameSelection()
        {
            string stringFromSave = MicroGameSaveDataHandler.PreviousRunGameSelection;
            List<string> previouslyUnlockedGames = new List<string>();

            if (string.IsNullOrEmpty(stringFromSave))
            {
                return previouslyUnlockedGames;
            }

            string[] split = stringFromSave.Split(MicroGameSaveDataHandler.MICRO_GAME_ID_SEPARATOR_KEY);
            foreach (string value in split)
            {
                if (string.IsNullOrEmpty(value)) continue;

                previouslyUnlockedGames.Add(value);
            }

            return previouslyUnlockedGames;
        }

        private string FormatResourcePath(string path) // Assets/Resources/Path/To/MicroGameName.prefab
        {
            string noResourceFolderPath = path.Replace(ASSET_RESOURCE_FOLDER, string.Empty); // Path/To/MicroGameNameSelector.prefab
            return noResourceFolderPath.Replace(PREFAB_ASSET_KEY, string.Empty); // Path/To/MicroGameName
        }

        #endregion
    }
}
