using System;

using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MainMenu;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL.AnouncementSystem
{
	/// <summary>
	/// Decides which announcement the host plays at each moment of the main menu, and requests it with an
	/// <see cref="AnouncementEvent"/> for the <see cref="AnouncementSequencePlayer"/>; the key names the sequence under
	/// the Anouncements resources. The methods that return a bool say whether they started one.
	/// </summary>
	public class AnouncementTriggering : SingletonComponent<AnouncementTriggering>
	{
		#region Constants
		private const string GAME_START_KEY = "GameStart";
		private const string FINISHED_GAME_KEY = "FinishedGame";
		private const string NEW_CRATE_AVAILABLE_KEY = "NewCrateAvailable";
		private const string FIRST_OUTFIT_REVEALED_KEY = "FirstOutfitRevealed";
		private const string FIRST_STICKER_REVEALED_KEY = "FirstStickerRevealed";
		private const string STICKER_REVEALED_KEY = "StickerRevealed";
		private const string CHARACTER_UNLOCKED_KEY_FORMAT = "CharacterUnlocked_{0}";
		private const string CHARACTERS_UNLOCKED_KEY = "CharactersUnlocked";
		private const string FIRST_COMIC_WON_KEY = "FirstComicWon";
		private const string ALL_COMICS_DONE_KEY = "AllComicsDone";
		private const string OUT_OF_COMIC_BOOKS_KEY = "OutOfComicBooksToUnlock";
		private const string COMIC_BOOK_UPSELL_KEY_FORMAT = "ComicBookUpsell_{0}";

		private const string GAME_SCENE_VIEW_KEY = "GAME_SCENE";
		private const string HAS_SEEN_FINISHED_GAME_SAVE_KEY = "HasSeenFinishedGameAnnouncement";
		private const string HAS_SEEN_FIRST_COMIC_WON_SAVE_KEY = "HasSeenFirstComicWonAnnouncement";
		#endregion

		#region Vars
		/// <summary>
		/// Whether an announcement requested here has not finished yet.
		/// </summary>
		private bool m_IsPlaying;
		#endregion

		#region Public Methods
		/// <summary>
		/// Whether the sequence of the key is the first-run announcement.
		/// </summary>
		public static bool IsGameStartKey(string key)
		{
			return key == GAME_START_KEY;
		}

		/// <summary>
		/// The first-run announcement, with the crates' bubbles hidden.
		/// </summary>
		public void GameStart()
		{
			Play(GAME_START_KEY, null, null, true, false);
		}

		/// <summary>
		/// Back from the first run: the host says how the stars earned open crates. Once.
		/// </summary>
		public bool FinishedGame(Action onFinished)
		{
			if (SingletonComponent<FlowManager>.Instance.LastActiveViewKey != GAME_SCENE_VIEW_KEY || SaveManager.Instance.Load(HAS_SEEN_FINISHED_GAME_SAVE_KEY, false))
			{
				return false;
			}
			SaveManager.Instance.Save(HAS_SEEN_FINISHED_GAME_SAVE_KEY, true);
			Play(FINISHED_GAME_KEY, onFinished, null, true, false);
			return true;
		}

		/// <summary>
		/// A crate can be opened with the stars the player has.
		/// </summary>
		public void NewCrateAvailable()
		{
			Play(NEW_CRATE_AVAILABLE_KEY, null, null, false, false);
		}

		/// <summary>
		/// The first costume came out of a crate: the host asks the player to put it on.
		/// </summary>
		public void FirstOutfitRevealed()
		{
			Play(FIRST_OUTFIT_REVEALED_KEY, null, null, false, true);
		}

		/// <summary>
		/// An upgrade came out of the character's crate: for a sticker, the host asks the player to place it, the first
		/// time at more length. Only the stickers and the menu's scroller take touches meanwhile.
		/// </summary>
		public void NewCrateRevealed(eCharacterName character, int upgradeLevel)
		{
			RoomUpgradeLevels upgradeLevels = SingletonComponent<RoomUpgradeLevels>.Instance;
			if (upgradeLevels.GetUpgradeType(character, upgradeLevel) == RoomUpgradeLevels.eUpgradeType.STICKER)
			{
				Play(upgradeLevels.GetTotalNumStickersUnlocked() == 1 ? FIRST_STICKER_REVEALED_KEY : STICKER_REVEALED_KEY, null, null, false, true);
			}
		}

		/// <summary>
		/// Bought characters were revealed: the host welcomes the first one, or all of them, in the main menu's
		/// announcement state.
		/// </summary>
		public void OnCharacterUnlockingSequenceDone(int count, eCharacterName firstCharacter, Action onFinished)
		{
			string key = count > 1 ? CHARACTERS_UNLOCKED_KEY : string.Format(CHARACTER_UNLOCKED_KEY_FORMAT, firstCharacter);
			Play(key, onFinished, eMainMenuStateId.MAINMENU_BATGIRLANOUNCEMENT_STATE, true, false);
		}

		/// <summary>
		/// The player opened a comic won in a run: the host explains comics, the first time.
		/// </summary>
		public bool FirstComicWon(Action onFinished)
		{
			if (SaveManager.Instance.Load(HAS_SEEN_FIRST_COMIC_WON_SAVE_KEY, false))
			{
				return false;
			}
			SaveManager.Instance.Save(HAS_SEEN_FIRST_COMIC_WON_SAVE_KEY, true);
			Play(FIRST_COMIC_WON_KEY, onFinished, null, false, false);
			return true;
		}

		/// <summary>
		/// After a comic's reveal, when the collection is complete.
		/// </summary>
		public bool AllComicsDone(Action onFinished)
		{
			if (!SingletonComponent<ComicBookDataManager>.Instance.HasCollectedEverything())
			{
				return false;
			}
			Play(ALL_COMICS_DONE_KEY, onFinished, null, false, false);
			return true;
		}

		/// <summary>
		/// After a comic's reveal, when the player's characters have no comic left to win: the next one belongs to a
		/// character the player does not have.
		/// </summary>
		public bool OutOfComicBooksToUnlock(Action onFinished)
		{
			ComicBookDataManager comicBooks = SingletonComponent<ComicBookDataManager>.Instance;
			string nextComicBook = comicBooks.GetNextGameToUnlock(false);
			if (string.IsNullOrEmpty(nextComicBook) || Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(comicBooks.GetCharacterForMiniGame(nextComicBook)))
			{
				return false;
			}
			Play(OUT_OF_COMIC_BOOKS_KEY, onFinished, null, false, false);
			return true;
		}

		/// <summary>
		/// A run won a comic of a character the player does not have: the host offers the character.
		/// </summary>
		public void ComicBookUpsell(eCharacterName character)
		{
			Play(string.Format(COMIC_BOOK_UPSELL_KEY_FORMAT, character), null, null, false, false);
		}

		/// <summary>
		/// Ends the announcement playing, if one is.
		/// </summary>
		public void HideCurrentAnouncement()
		{
			if (m_IsPlaying)
			{
				GameEventDispatcher.DispatchEvent(new AnouncementEvent { HideCurrentAnouncement = true });
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Requests the announcement of the key.
		/// </summary>
		private void Play(string key, Action onFinished, eMainMenuStateId targetContextState, bool hideCrateStateBubbles, bool disableOtherTouches)
		{
			m_IsPlaying = true;
			GameEventDispatcher.DispatchEvent(new AnouncementEvent
			{
				Key = key,
				OnFinished = () =>
				{
					m_IsPlaying = false;
					if (onFinished != null)
					{
						onFinished();
					}
				},
				TargetContextState = targetContextState,
				HideCrateStateBubbles = hideCrateStateBubbles,
				DisableOtherTouches = disableOtherTouches
			});
		}
		#endregion
	}
}
