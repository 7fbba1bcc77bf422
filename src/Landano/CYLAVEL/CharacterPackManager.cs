using System.Collections.Generic;

using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL
{
	/// <summary>
	/// Which characters the player has. The free characters are those the comic book progression grants comics to on
	/// launch.
	/// </summary>
	public class CharacterPackManager : Singleton<CharacterPackManager>
	{
		#region Vars
		private readonly List<eCharacterName> m_NewlyUnlockedCharacters = new List<eCharacterName>();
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
			return IsCharacterFree(character);
		}
		#endregion
	}
}
