using System.Collections;

using TelraTia.Configurations;
using TelraTia.JsonUtilities;

using UnityEngine;
using TelraTia;

namespace TelraTia.StoreFront.Configurations
{
    /// <summary>
    /// Remote store-front switches held in one instance, created before the first scene loads.
    /// </summary>
    [CreateAssetMenu(fileName = "StoreFrontConfiguration", menuName = "ScriptableObjects/StoreFront/StoreFrontConfiguration", order = 0)]
    public class StoreFrontConfiguration : SwrveDynamicConfiguration
    {
        #region Constants
        private const string CONFIG_FILENAME = "StoreFront";
        #endregion



        #region Defaults
        private static class Defaults
        {
            /// <summary>
            /// These apply per key when the loaded file lacks a key. Sale tags default to off and
            /// the age gate to on.
            /// </summary>
            public const bool SHOULD_DISPLAY_AGE_GATE = true;
            public const bool SHOULD_DISPLAY_PRICES = true;
            public const bool SHOULD_DISPLAY_SALE_TAGS = false;
        }
        #endregion

        #region Keys
        private static class Keys
        {
            public const string SHOULD_DISPLAY_AGE_GATE = "ShouldDisplayAgeGate";
            public const string SHOULD_DISPLAY_PRICES = "ShouldDisplayPrices";
            public const string SHOULD_DISPLAY_SALE_TAGS = "ShouldDisplaySaleTags";
        }
        #endregion



        #region Fields
        /// <summary>
        /// Null until OnApplicationLaunch runs. Readers such as the buttons call Instance without
        /// null checks.
        /// </summary>
        private static StoreFrontConfiguration m_Instance;

        /// <summary>
        /// Inspector values are read-only mirrors; Load overwrites them from the remote file.
        /// </summary>
        [Tooltip("Flag indicating whether or not an AgeGate is required.")]
        [SerializeField]
        [ReadOnly]
        private bool m_ShouldDisplayAgeGate = true;

        [Tooltip("Flag indicating whether or not prices should be displayed.")]
        [SerializeField]
        [ReadOnly]
        private bool m_ShouldDisplayPrices = true;

        [Tooltip("Flag indicating whether or not sale tags should be displayed.")]
        [SerializeField]
        [ReadOnly]
        private bool m_ShouldDisplaySaleTags = false;
        #endregion



        #region Properties
        /// <summary>
        /// The singleton instance of this class.
        /// </summary>
        public static StoreFrontConfiguration Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Flag indicating whether an age gate is required for user
        /// to access pertinent features.
        /// </summary>
        public bool ShouldDisplayAgeGate
        {
            get { return m_ShouldDisplayAgeGate; }
        }

        /// <summary>
        /// Flag indicating whether or not store prices need to be displayed.
        /// </summary>
        public bool ShouldDisplayPrices
        {
            get { return m_ShouldDisplayPrices; }
        }

        /// <summary>
        /// Flag indicating whether or not sale tags need to be displayed.
        /// </summary>
        public bool ShouldDisplaySaleTags
        {
            get { return m_ShouldDisplaySaleTags; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The key corresponding to this particular configuration.
        /// Used as the file name for the Swrve file.
        /// </summary>
        protected override string Key
        {
            // Also used as the file name for the remote file, so renaming it changes which file is
            // loaded.
            get { return CONFIG_FILENAME; }
        }

        /// <summary>
        /// Loads this config from a JSONFile.
        /// </summary>
        /// <param name="jsonFile">The JSONFile to extract data from.</param>
        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // A missing file or missing values keep the current field values instead of the
            // Defaults, so the serialized initial values apply.
            if (jsonFile != null)
            {
                Hashtable hashtable = jsonFile.Values;
                if (hashtable != null)
                {
                    // Values
                    m_ShouldDisplayAgeGate = hashtable.GetValue<bool>(Keys.SHOULD_DISPLAY_AGE_GATE, Defaults.SHOULD_DISPLAY_AGE_GATE);
                    m_ShouldDisplayPrices = hashtable.GetValue<bool>(Keys.SHOULD_DISPLAY_PRICES, Defaults.SHOULD_DISPLAY_PRICES);
                    m_ShouldDisplaySaleTags = hashtable.GetValue<bool>(Keys.SHOULD_DISPLAY_SALE_TAGS, Defaults.SHOULD_DISPLAY_SALE_TAGS);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// BeforeSceneLoad makes the instance exist before any scene object's Awake or Start reads
        /// it.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void OnApplicationLaunch()
        {
            // Guards against creating and loading a second instance if this method runs again.
            if (m_Instance == null)
            {
                m_Instance = DynamicConfiguration.Create<StoreFrontConfiguration>();
                m_Instance.Load();
            }
        }
        #endregion
    }
}
