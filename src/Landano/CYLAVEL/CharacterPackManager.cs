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
		#region Public Methods
		public bool IsCharacterUnlocked(eCharacterName character)
		{
			return Singleton<ConfigLoader>.Instance.ComicBookProgression.ConfigData.NumberOfComicBooksUnlockedOnLaunch.ContainsKey(character.ToString());
		}
		#endregion
	}
}
