using System;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// The game's own saved values that belong to no other part: per micro game win and loss totals, the characters
	/// the player has, and the main menu's first-run steps.
	/// </summary>
	public static class CYLAVELSaveDataHandler
	{
		#region Constants
		/// <summary>
		/// The telemetry user property of the number of comics the player owns.
		/// </summary>
		public const string TELEMETRY_NUMBER_OF_COMICS_OWNED = "numberOfComicsOwned";

		private const string TOTAL_WINS_KEY_FORMAT = "TOTAL_WINS_{0}";
		private const string TOTAL_LOST_KEY_FORMAT = "TOTAL_LOST_{0}";
		private const string HAS_SEEN_START_GAME_ANNOUNCEMENT_KEY = "HasSeenStartGameAnnouncement";
		private const string HAS_OPENED_FIRST_CRATE_KEY = "HasOpenedFirstCrate";
		private const string AFFORDABLE_CRATE_PROMPT_NUM_LOOPS_KEY = "AffordableCratePromptNumLoops";
		#endregion

		#region Public properties
		/// <summary>
		/// The characters the player has, free ones included.
		/// </summary>
		public static int CharacterUnlockCount
		{
			get
			{
				int count = 0;
				foreach (eCharacterName character in Enum.GetValues(typeof(eCharacterName)))
				{
					if (Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(character))
					{
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// Whether the first-run announcement was heard to its end: the main menu's onboarding is done.
		/// </summary>
		public static bool HasSeenStartGameAnnouncement
		{
			get { return SaveManager.Instance.Load(HAS_SEEN_START_GAME_ANNOUNCEMENT_KEY, false); }
			set { SaveManager.Instance.Save(HAS_SEEN_START_GAME_ANNOUNCEMENT_KEY, value); }
		}

		/// <summary>
		/// Whether the player has tapped a crate open once.
		/// </summary>
		public static bool HasOpenedFirstCrate
		{
			get { return SaveManager.Instance.Load(HAS_OPENED_FIRST_CRATE_KEY, false); }
			set { SaveManager.Instance.Save(HAS_OPENED_FIRST_CRATE_KEY, value); }
		}

		/// <summary>
		/// The main menu visits counted since the affordable crate was last pointed out.
		/// </summary>
		public static int AffordableCratePromptNumLoops
		{
			get { return SaveManager.Instance.Load(AFFORDABLE_CRATE_PROMPT_NUM_LOOPS_KEY, 0); }
			set { SaveManager.Instance.Save(AFFORDABLE_CRATE_PROMPT_NUM_LOOPS_KEY, value); }
		}
		#endregion

		#region Public Methods
		public static int GetTotalWinsForGame(string microGameID)
		{
			return SaveManager.Instance.Load(string.Format(TOTAL_WINS_KEY_FORMAT, microGameID), 0);
		}

		public static void SetTotalWinsForGame(string microGameID, int wins)
		{
			SaveManager.Instance.Save(string.Format(TOTAL_WINS_KEY_FORMAT, microGameID), wins);
		}

		public static int GetTotalLostForGame(string microGameID)
		{
			return SaveManager.Instance.Load(string.Format(TOTAL_LOST_KEY_FORMAT, microGameID), 0);
		}

		public static void SetTotalLostForGame(string microGameID, int losses)
		{
			SaveManager.Instance.Save(string.Format(TOTAL_LOST_KEY_FORMAT, microGameID), losses);
		}
		#endregion
	}
}
