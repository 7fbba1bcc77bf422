using System.Collections.Generic;

using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.ComicBookSystem;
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

		/// <summary>
		/// Whether the store's purchases were read: the first read, on first use, finds what the player already had.
		/// </summary>
		private bool m_PurchasesRead;
		#endregion

		#region Constructors
		/// <summary>
		/// Reads the packs. The purchases are read on first use, once the instance exists: a character unlocked gets its
		/// comics, and the comic books ask this instance back.
		/// </summary>
		public CharacterPackManager()
		{
			m_PackProductIDs = JsonConvert.DeserializeObject<Dictionary<eCharacterName, string>>(Resources.Load<TextAsset>(CHARACTER_PACKS_PATH).text);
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
			if(!m_PurchasesRead)
			{
				SetCharacterStatusFromPurchases(false);
			}
			return IsCharacterFree(character) || m_PurchasedCharacters.Contains(character);
		}

		/// <summary>
		/// Unlocks each character whose pack the store says is bought, from all the store's purchases, and tops each
		/// character bought up to the comics a character unlock gives.
		/// </summary>
		/// <param name="isNewPurchase">Whether the characters unlocked now are newly unlocked, to be shown so</param>
		public void SetCharacterStatusFromPurchases(bool isNewPurchase)
		{
			// The first read finds what the player already had: none of it is newly unlocked.
			isNewPurchase &= m_PurchasesRead;
			m_PurchasesRead = true;
			foreach(KeyValuePair<eCharacterName, string> pack in m_PackProductIDs)
			{
				if(!PackStoreUtility.IsPackPurchasable(pack.Value, false) && m_PurchasedCharacters.Add(pack.Key) && isNewPurchase)
				{
					m_NewlyUnlockedCharacters.Add(pack.Key);
				}
			}
			foreach(eCharacterName character in m_PurchasedCharacters)
			{
				SingletonComponent<ComicBookDataManager>.Instance.UnlockFreeComicsForCharacter(character);
			}
		}
		#endregion
	}
}
