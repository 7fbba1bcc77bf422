using System.Collections.Generic;

using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;

using Newtonsoft.Json;

using TelraTia.PackDefinitionModule;

using UnityEngine;

namespace Landano.CYLAVEL
{
	/// <summary>
	/// Which characters the player has. The free characters are those the comic book progression grants comics to on
	/// launch; each other one is sold as a pack of the store (the resource CharacterPacks names its product) and is the
	/// player's once the store says the pack is bought.
	/// </summary>
	public class CharacterPackManager : Singleton<CharacterPackManager>
	{
		#region Constants
		private const string CHARACTER_PACKS_PATH = "CharacterPacks";
		#endregion

		#region Vars
		/// <summary>
		/// The product of each character sold in the store.
		/// </summary>
		private readonly Dictionary<eCharacterName, string> m_PackProductIDs;

		/// <summary>
		/// The characters whose pack the store says is bought.
		/// </summary>
		private readonly HashSet<eCharacterName> m_PurchasedCharacters = new HashSet<eCharacterName>();

		private readonly List<eCharacterName> m_NewlyUnlockedCharacters = new List<eCharacterName>();
		#endregion

		#region Constructors
		/// <summary>
		/// Reads the packs, and the purchases the store knows of now.
		/// </summary>
		public CharacterPackManager()
		{
			m_PackProductIDs = JsonConvert.DeserializeObject<Dictionary<eCharacterName, string>>(Resources.Load<TextAsset>(CHARACTER_PACKS_PATH).text);
			SetCharacterStatusFromPurchases(false);
		}
		#endregion

		#region Public properties
		/// <summary>
		/// The characters bought and not yet shown being unlocked; whoever shows one removes it.
		/// </summary>
		public List<eCharacterName> NewlyUnlockedCharacters
		{
			get
			{
				return m_NewlyUnlockedCharacters;
			}
		}
		#endregion

		#region Public Methods
		public bool IsCharacterFree(eCharacterName character)
		{
			return Singleton<ConfigLoader>.Instance.ComicBookProgression.ConfigData.NumberOfComicBooksUnlockedOnLaunch.ContainsKey(character.ToString());
		}

		public bool IsCharacterUnlocked(eCharacterName character)
		{
			return IsCharacterFree(character) || m_PurchasedCharacters.Contains(character);
		}

		/// <summary>
		/// Unlocks each character whose pack the store says is bought, from all the store's purchases.
		/// </summary>
		/// <param name="isNewPurchase">Whether the characters unlocked now are newly unlocked, to be shown so</param>
		public void SetCharacterStatusFromPurchases(bool isNewPurchase)
		{
			foreach(KeyValuePair<eCharacterName, string> pack in m_PackProductIDs)
			{
				if(!PackStoreUtility.IsPackPurchasable(pack.Value, false) && m_PurchasedCharacters.Add(pack.Key) && isNewPurchase)
				{
					m_NewlyUnlockedCharacters.Add(pack.Key);
				}
			}
		}
		#endregion
	}
}
