using UnityEngine;

using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL.MainMenu
{
	/// <summary>
	/// One character's page of the collection screen: the character's comics, each showing its cover once unlocked and
	/// the character's plain cover before, and the store button that sells a character the player does not have.
	/// </summary>
	public class CollectionCharacterPanel : MonoBehaviour
	{
		#region Vars
		[SerializeField]
		private eCharacterName m_Character;

		/// <summary>
		/// The character's comics, in the order of its comic book progression.
		/// </summary>
		[SerializeField]
		private LandanoSprite[] m_Comics;

		[SerializeField]
		private UIButton m_StoreButton;

		[SerializeField]
		private PulseHint m_StoreButtonHint;
		#endregion

		#region Public properties
		/// <summary>
		/// The character of the panel.
		/// </summary>
		public eCharacterName AssignedCharacterName
		{
			get { return m_Character; }
		}

		/// <summary>
		/// The button that sells the character.
		/// </summary>
		public UIButton StoreButton
		{
			get { return m_StoreButton; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the comics as the collection has them, and the store button only while the character is not the player's.
		/// </summary>
		public void Initialize()
		{
			var sprites = SingletonComponent<ComicBookDataManager>.Instance.GetMicroGamesSpritesForCharacter(m_Character);
			for (int i = 0; i < m_Comics.Length && i < sprites.Count; i++)
			{
				m_Comics[i].SwitchSprite(sprites[i]);
			}
			m_StoreButton.SetActive(!Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(m_Character));
		}

		/// <summary>
		/// The comic at the index of the character's comic book progression.
		/// </summary>
		public LandanoSprite GetComic(int index)
		{
			return m_Comics[index];
		}

		/// <summary>
		/// Pulses the store button, or stops it.
		/// </summary>
		public void PulseStoreButton(bool pulse)
		{
			if (pulse)
			{
				m_StoreButtonHint.TurnOn(true);
			}
			else
			{
				m_StoreButtonHint.TurnOff();
			}
		}
		#endregion
	}
}
