using System.Collections.Generic;

using Landano.CYLAVEL.Configurations;
using Landano.CYLAVEL.MicroGames;
using TelraTia.JsonUtilities;

using Newtonsoft.Json;

namespace Landano.CYLAVEL.MainMenu
{
	/// <summary>
	/// The upgrades each character's crates reveal, in order, loaded from the JSON file "RoomUpgrades": each one's type
	/// ("Room", "CommonRoom", "Sticker_" and the sticker's id, else the costume's animation) and its cost in stars.
	/// </summary>
	public class RoomUpgradesConfig : ABTestableConfiguration
	{
		#region Constants
		private const string FILENAME = "RoomUpgrades";
		#endregion

		#region Nested types
		/// <summary>
		/// One upgrade of the file.
		/// </summary>
		public class Upgrade
		{
			public string Type { get; set; }
			public int Cost { get; set; }
		}
		#endregion

		#region Vars
		/// <summary>
		/// The upgrades by character name.
		/// </summary>
		private Dictionary<string, List<Upgrade>> m_Upgrades = new Dictionary<string, List<Upgrade>>();
		#endregion

		#region Public properties
		public override string Filename
		{
			get { return FILENAME; }
		}
		#endregion

		#region Protected properties
		protected override bool CanRefresh
		{
			get { return false; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The stars the character's upgrade of the given level costs, or -1 when the character has no such upgrade.
		/// </summary>
		public int GetUpgradeCost(eCharacterName character, int level)
		{
			Upgrade upgrade = GetUpgrade(character, level);
			return upgrade != null ? upgrade.Cost : -1;
		}

		/// <summary>
		/// The type of the character's upgrade of the given level, or an empty string when the character has no such
		/// upgrade.
		/// </summary>
		public string GetUpgradeType(eCharacterName character, int level)
		{
			Upgrade upgrade = GetUpgrade(character, level);
			return upgrade != null ? upgrade.Type : string.Empty;
		}
		#endregion

		#region Protected Methods
		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			// A null file keeps the values loaded before.
			if (jsonFile != null)
			{
				m_Upgrades = JsonConvert.DeserializeObject<Dictionary<string, List<Upgrade>>>(jsonFile.ToJson(false));
			}
		}
		#endregion

		#region Private Methods
		private Upgrade GetUpgrade(eCharacterName character, int level)
		{
			List<Upgrade> upgrades;
			if (level >= 0 && m_Upgrades.TryGetValue(character.ToString(), out upgrades) && level < upgrades.Count)
			{
				return upgrades[level];
			}
			return null;
		}
		#endregion
	}
}
