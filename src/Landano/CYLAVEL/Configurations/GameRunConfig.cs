using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.Configurations
{
	/// <summary>
	/// Tuning of a game run, loaded from the JSON file "GameRunConfig": the lives a run starts with, the wins a
	/// difficulty lasts, the stars a win earns, the micro games that must not share a bag, and the limits of the
	/// micro game selection.
	/// </summary>
	public class GameRunConfig : ABTestableConfiguration
	{
		#region Constants
		private const string FILENAME = "GameRunConfig";
		#endregion

		#region Nested types
		/// <summary>
		/// The limits of the micro game selection: the bag each run draws from and the queue the games are loaded in.
		/// </summary>
		[Serializable]
		public struct sGameSelectionConfig
		{
			/// <summary>
			/// Games the bag is filled to.
			/// </summary>
			public int BagRandomSize;
			/// <summary>
			/// Games loaded ahead in the queue.
			/// </summary>
			public int BufferSize;
			public int MaxDifficultyIncreasePerMicroGames;
			public int MaxGamePerMechanicsInBag;
			public int MaxNumberOfNewlyUnlockedAdded;
			public int MaxRepeatsFromPreviousRun;
			/// <summary>
			/// Below this bag size the repeat and pairing limits are dropped.
			/// </summary>
			public int MinBagRandomSize;
			/// <summary>
			/// The bag is refilled when this many games or fewer are left in it.
			/// </summary>
			public int NoSameGameInLast;

			public override string ToString()
			{
				return string.Format("BagRandomSize: {0}\nBufferSize: {1}\nMaxDifficultyIncreasePerMicroGames: {2}\nMaxGamePerMechanicsInBag: {3}\n" +
					"MaxNumberOfNewlyUnlockedAdded: {4}\nMaxRepeatsFromPreviousRun: {5}\nMinBagRandomSize: {6}\nNoSameGameInLast: {7}",
					BagRandomSize, BufferSize, MaxDifficultyIncreasePerMicroGames, MaxGamePerMechanicsInBag,
					MaxNumberOfNewlyUnlockedAdded, MaxRepeatsFromPreviousRun, MinBagRandomSize, NoSameGameInLast);
			}
		}

		/// <summary>
		/// The values of the file.
		/// </summary>
		[Serializable]
		public class GameRunConfigData
		{
			public int StartingLives;
			public int GameSlotsPerDifficulty;
			/// <summary>
			/// Stars a win earns by the number of difficulties already passed; the last entry repeats.
			/// </summary>
			public List<int> StarsPerDifficulty;
			/// <summary>
			/// Groups of micro game ids, "A,B,...", of which a bag holds one at most.
			/// </summary>
			public string[] IllegalPairings;
			public sGameSelectionConfig MicroGameSelectionConfig;
		}
		#endregion

		#region Vars
		private GameRunConfigData m_ActiveConfigs;
		#endregion

		#region Public properties
		public override string Filename
		{
			get { return FILENAME; }
		}

		public GameRunConfigData ActiveConfigs
		{
			get { return m_ActiveConfigs; }
		}

		public int StartingLives
		{
			get { return m_ActiveConfigs.StartingLives; }
		}

		public int GameSlotsPerDifficulty
		{
			get { return m_ActiveConfigs.GameSlotsPerDifficulty; }
		}
		#endregion

		#region Protected properties
		protected override bool CanRefresh
		{
			get { return true; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The stars a win earns once the given number of difficulties has been passed.
		/// </summary>
		public int GetNumStars(int difficultiesSucceeded)
		{
			List<int> stars = m_ActiveConfigs.StarsPerDifficulty;
			return stars[Mathf.Min(difficultiesSucceeded, stars.Count - 1)];
		}

		public string[] GetIllegalPairings()
		{
			return m_ActiveConfigs.IllegalPairings;
		}
		#endregion

		#region Protected Methods
		protected override void LoadFromJsonFile(TelraTia.JsonUtilities.JSONFile jsonFile)
		{
			// A null file keeps the values loaded before.
			if (jsonFile != null)
			{
				m_ActiveConfigs = JsonUtility.FromJson<GameRunConfigData>(jsonFile.ToJson(false));
			}
		}
		#endregion
	}
}
