using System;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// The game's own saved values that belong to no other part: per micro game win and loss totals, and the
	/// characters the player has.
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
