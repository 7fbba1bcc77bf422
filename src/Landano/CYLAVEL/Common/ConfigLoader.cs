using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.Configurations;
using Landano.CYLAVEL.MainMenu;
using Landano.CYLAVEL.MicroGames;

using TelraTia.Configurations;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Holds the game's tuning configurations, each loaded from its file when the loader is first used.
	/// </summary>
	public class ConfigLoader : Singleton<ConfigLoader>
	{
		#region Vars
		private ComicBookProgressionConfiguration m_ComicBookProgression;
		private HoldToFlyConfig m_HoldToFlyConfig;
		private ProtectConfig m_ProtectConfig;
		private MemoryNoSequenceConfig m_MemoryNoSequenceConfiguration;
		private TapMashConfig m_TapMashConfig;
		private TapToJumpConfig m_TapToJumpConfig;
		private ArrowSwipeMicroGameConfiguration m_ArrowSwipeConfiguration;
		private PuzzleMicroGameConfiguration m_PuzzleConfiguration;
		private DrawingGameConfig m_DrawingGameConfig;
		private GameRunConfig m_GameRunConfig;
		private RoomUpgradesConfig m_RoomUpgradesConfig;
		private AimAndShootConfig m_AimAndShootConfig;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates and loads every configuration.
		/// </summary>
		public ConfigLoader()
		{
			m_ComicBookProgression = CreateAndLoad<ComicBookProgressionConfiguration>();
			m_HoldToFlyConfig = CreateAndLoad<HoldToFlyConfig>();
			m_ProtectConfig = CreateAndLoad<ProtectConfig>();
			m_MemoryNoSequenceConfiguration = CreateAndLoad<MemoryNoSequenceConfig>();
			m_TapMashConfig = CreateAndLoad<TapMashConfig>();
			m_TapToJumpConfig = CreateAndLoad<TapToJumpConfig>();
			m_ArrowSwipeConfiguration = CreateAndLoad<ArrowSwipeMicroGameConfiguration>();
			m_PuzzleConfiguration = CreateAndLoad<PuzzleMicroGameConfiguration>();
			m_DrawingGameConfig = CreateAndLoad<DrawingGameConfig>();
			m_GameRunConfig = CreateAndLoad<GameRunConfig>();
			m_RoomUpgradesConfig = CreateAndLoad<RoomUpgradesConfig>();
			m_AimAndShootConfig = CreateAndLoad<AimAndShootConfig>();
		}
		#endregion

		#region Public properties
		/// <summary>
		/// The comic book unlock rules.
		/// </summary>
		public ComicBookProgressionConfiguration ComicBookProgression
		{
			get
			{
				return m_ComicBookProgression;
			}
		}

		/// <summary>
		/// The tuning of the hold-to-fly micro games, by micro game key.
		/// </summary>
		public HoldToFlyConfig HoldToFlyConfig
		{
			get
			{
				return m_HoldToFlyConfig;
			}
		}

		/// <summary>
		/// The tuning of the protect micro games, by micro game key.
		/// </summary>
		public ProtectConfig ProtectConfig
		{
			get
			{
				return m_ProtectConfig;
			}
		}

		/// <summary>
		/// The tuning of the memory micro games without sequence, by micro game key.
		/// </summary>
		public MemoryNoSequenceConfig MemoryNoSequenceConfiguration
		{
			get
			{
				return m_MemoryNoSequenceConfiguration;
			}
		}

		/// <summary>
		/// The tuning of the tap-mash micro games, by micro game key.
		/// </summary>
		public TapMashConfig TapMashConfig
		{
			get
			{
				return m_TapMashConfig;
			}
		}

		/// <summary>
		/// The tuning of the tap-to-jump micro games, by micro game key.
		/// </summary>
		public TapToJumpConfig TapToJumpConfig
		{
			get
			{
				return m_TapToJumpConfig;
			}
		}

		/// <summary>
		/// The tuning of the arrow-swipe micro games, by micro game id.
		/// </summary>
		public ArrowSwipeMicroGameConfiguration ArrowSwipeConfiguration
		{
			get
			{
				return m_ArrowSwipeConfiguration;
			}
		}

		/// <summary>
		/// The tuning of the puzzle micro games, by micro game id.
		/// </summary>
		public PuzzleMicroGameConfiguration PuzzleConfiguration
		{
			get
			{
				return m_PuzzleConfiguration;
			}
		}

		/// <summary>
		/// The tuning of the drawing micro games, by micro game key.
		/// </summary>
		public DrawingGameConfig DrawingGameConfig
		{
			get
			{
				return m_DrawingGameConfig;
			}
		}

		/// <summary>
		/// The tuning of a game run: lives, difficulty steps, stars and micro game selection.
		/// </summary>
		public GameRunConfig GameRunConfig
		{
			get
			{
				return m_GameRunConfig;
			}
		}

		/// <summary>
		/// The upgrades each character's crates reveal, and their costs.
		/// </summary>
		public RoomUpgradesConfig RoomUpgradesConfig
		{
			get
			{
				return m_RoomUpgradesConfig;
			}
		}

		/// <summary>
		/// The tuning of the aim-and-shoot micro games, by config name.
		/// </summary>
		public AimAndShootConfig AimAndShootConfig
		{
			get
			{
				return m_AimAndShootConfig;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Creates a configuration and loads it from its file.
		/// </summary>
		/// <typeparam name="T">The kind of configuration</typeparam>
		/// <returns>The loaded configuration</returns>
		private static T CreateAndLoad<T>() where T : ABTestableConfiguration
		{
			T configuration = DynamicConfiguration.Create<T>();
			configuration.Load();
			return configuration;
		}
		#endregion
	}
}
