/*
 * Tracks, for each character, how many upgrades in that character's configured sequence the player
 * has revealed. Each count is saved under a per-character key and all of them are loaded in
 * Initialize. Revealing an upgrade spends stars equal to its cost, raises the count and saves it.
 * A cost of -1 is treated as meaning no further upgrade exists. Upgrade entries are strings that
 * are sorted into room, common room, sticker or costume, and the counting queries walk the
 * revealed prefix of a character's sequence. A separate saved flag per character marks whether a
 * crate is waiting to drop; it is set on reveal and cleared by HasDroppedCrate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL.MainMenu
{
    public class RoomUpgradeLevels : SingletonComponent<RoomUpgradeLevels>
    {
        public enum eUpgradeType
        {
            ROOM,
            COSTUME,
            STICKER,
            COMMON_ROOM
        }

        /// <summary>
        /// Looked up by name through Shader.Find, which returns null when no shader has that name;
        /// the getter then tries again on the next access instead of caching the miss.
        /// </summary>
        const string REVEAL_SHADER_NAME = "CYLAVEL/RoomUpgradeReveal";

        /// <summary>
        /// The {0} slot takes the character enum value's name, so each character gets its own key
        /// for both the revealed count and the crate flag.
        /// </summary>
        const string CHARACTER_NUM_UPGRADES_REVEALED_SAVE_KEY_FORMAT = "{0}_NumUpgradesRevealed";
        const string CHARACTERS_WITH_CRATES_TO_DROP_SAVE_KEY_FORMAT = "{0}_HasCratesToDrop";

        public const string SHADER_CLIP_HEIGHT_MAX_PROPERTY_NAME = "_ClipHeightMax";
        public const string SHADER_CLIP_HEIGHT_MIN_PROPERTY_NAME = "_ClipHeightMin";

        public const string SHADER_FADE_RATIO_PROPERTY_NAME = "_FadeRatio";

        private Shader m_RevealShader;
        public Shader RevealShader
        {
            get
            {
                if (m_RevealShader == null)
                {
                    m_RevealShader = Shader.Find(REVEAL_SHADER_NAME);
                }
                return m_RevealShader;
            }
        }

		private RoomUpgradesConfig m_Config;
        /// <summary>
        /// The count per character doubles as the index of the next unrevealed upgrade in the
        /// config sequence. Before Initialize fills it, indexing any character throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<eCharacterName, int> m_NumUpgradesRevealed = new Dictionary<eCharacterName, int>();

        protected override void Initialize()
        {
            base.Initialize();

            // The config must already be loaded by ConfigLoader, since every cost and type query
            // goes through it.
            m_Config = ConfigLoader.Instance.RoomUpgradesConfig;

			//
			// Load how many upgrades they have revealed
			eCharacterName[] characters = (eCharacterName[])Enum.GetValues( typeof( eCharacterName ) );
			for ( int i = 0; i < characters.Length; ++i)
			{
				string saveKey = String.Format(CHARACTER_NUM_UPGRADES_REVEALED_SAVE_KEY_FORMAT, characters[i]);
				// Characters with no saved value start at 0. Add throws on a key already present,
				// so this relies on a single Initialize on an empty dictionary.
				m_NumUpgradesRevealed.Add(characters[i], SaveManager.Instance.Load(saveKey, 0));
			}
        }
        /// <summary>
        /// The cost is read before the count rises, so the upgrade at the old index is the one paid
        /// for. For example, with 2 revealed it pays for index 2 and the count becomes 3. Whether
        /// the player can afford it is answered by HasUpgradesToReveal, not here.
        /// </summary>
        public void OnUpgradeRevealed(eCharacterName character)
		{
            //
            // Spend stars
            int cost = GetNextUpgradeCost(character);
			ProgressionSaver.Instance.SpendStars(cost);

			m_NumUpgradesRevealed[ character ]++;

            //
            // Save how many upgrades we've revealed
			string saveKey = String.Format( CHARACTER_NUM_UPGRADES_REVEALED_SAVE_KEY_FORMAT, character );
			SaveManager.Instance.Save( saveKey, m_NumUpgradesRevealed[ character ] );

            // This asks for the cost of the upgrade after the one just revealed. A crate is
            // flagged to drop only when such an upgrade exists.
            if (GetNextUpgradeCost(character) != -1)
            {
                saveKey = String.Format(CHARACTERS_WITH_CRATES_TO_DROP_SAVE_KEY_FORMAT, character.ToString());
                SaveManager.Instance.Save(saveKey, true);
            }
        }
        /// <summary>
        /// Returns true when there is a next upgrade and enough stars to pay for it
        /// </summary>
        public bool HasUpgradesToReveal(eCharacterName character)
        {
            int cost = GetNextUpgradeCost(character);
            int starCount = ProgressionSaver.Instance.StarsCount;

            // The -1 test must come first, because -1 would otherwise always pass the star
            // comparison.
            return (cost != -1) && (cost <= starCount);
        }

        /// <summary>
        /// Passing the revealed count as the index selects the first upgrade not yet revealed.
        /// </summary>
        public int GetNextUpgradeCost(eCharacterName character)
        {
            int numRevealed = m_NumUpgradesRevealed[character];
            return m_Config.GetUpgradeCost(character, numRevealed);
        }

        public string GetNextUpgradeString(eCharacterName character)
        {
            int numRevealed = m_NumUpgradesRevealed[character];
            return m_Config.GetUpgradeType(character, numRevealed);
        }

        public eUpgradeType GetNextUpgradeType(eCharacterName character)
        {
            return GetUpgradeType( GetNextUpgradeString( character ) );
        }

        public string GetNextStickerName(eCharacterName character)
        {
            // Every occurrence of the "Sticker_" prefix text is removed, leaving the sticker's own
            // name.
            return GetNextUpgradeString(character).Replace("Sticker_", string.Empty);
        }

        public string GetUpgradeString(eCharacterName character, int upgradeLevel)
        {
            return m_Config.GetUpgradeType(character, upgradeLevel);
        }
        public eUpgradeType GetUpgradeType( eCharacterName character, int upgradeLevel )
        {
	        return GetUpgradeType(GetUpgradeString(character, upgradeLevel));
        }

        /// <summary>
        /// "Room" and "CommonRoom" must match in full, while stickers match on their prefix. Any
        /// other string, including one that is unknown or misspelled, is classed as a costume.
        /// </summary>
        public eUpgradeType GetUpgradeType(string upgradeString)
        {
			if (upgradeString.CompareTo("Room") == 0)
			{
				return eUpgradeType.ROOM;
			}
			else if (upgradeString.CompareTo("CommonRoom") == 0)
			{
				return eUpgradeType.COMMON_ROOM;
			}
            else if(upgradeString.StartsWith("Sticker_"))
            {
                return eUpgradeType.STICKER;
            }

			return eUpgradeType.COSTUME;
		}

        /// <summary>
        /// Only the revealed prefix is scanned, so costumes come back in sequence order and
        /// unrevealed ones are left out.
        /// </summary>
        public List<string> GetAvailableCostumes(eCharacterName character)
        {
            List<string> availableCostumes = new List<string>();

            int numVisibleUpgrades = m_NumUpgradesRevealed[character];
			for (int i = 0; i < numVisibleUpgrades; ++i)
			{
				if (GetUpgradeType( character, i ) == eUpgradeType.COSTUME)
				{
					availableCostumes.Add( GetUpgradeString( character, i ) );
				}
			}
            return availableCostumes;
        }

        public int GetNumCostumesUnlockedForCharacter(eCharacterName character)
        {
            //
            // Remeber how many things visible
            int costumesUnlocked = 0;
			int numVisibleUpgrades = m_NumUpgradesRevealed[character];

            //
            // Loop through and look for costumes
			for (int u = 0; u < numVisibleUpgrades; ++u)
			{
				if (GetUpgradeType( character, u ) == eUpgradeType.COSTUME)
				{
					++costumesUnlocked;
				}
			}

            return costumesUnlocked;
        }

        public int GetFirstUpgradeCost(eCharacterName character)
        {
            return m_Config.GetUpgradeCost(character, 0);
        }

        /// <summary>
        /// A negative cost means no upgrade exists at that level, so the answer is false no matter
        /// how high the revealed count is.
        /// </summary>
        public bool IsUpgradeVisible(eCharacterName character, int upgradeLevel)
        {
            int cost = m_Config.GetUpgradeCost( character, upgradeLevel );
            if ( cost < 0 )
            {
                return false;
            }
            else
            {
                // Requires only that the upgrade has been revealed. Its cost was already paid on
                // reveal, so the current star balance does not affect visibility.
                return (m_NumUpgradesRevealed[character] > (upgradeLevel));
            }
        }

        /// <summary>
        /// roomUpgradeLevel counts room upgrades only, not positions in the whole sequence. If the
        /// revealed entries are Room, a sticker and Room, two rooms are visible, so room levels 0
        /// and 1 return true and 2 returns false.
        /// </summary>
        public bool IsRoomUpgradeVisible( eCharacterName character, int roomUpgradeLevel)
        {
            int numRoomUpgradesVisible = GetNumRoomUpgradesVisible( character );
            return (roomUpgradeLevel < numRoomUpgradesVisible);
        }
        public int GetNumRoomUpgradesVisible(eCharacterName character)
        {
            //
            // Remeber how many things visible
            int numRoomUpgradesVisible = 0;
			int numVisibleUpgrades = m_NumUpgradesRevealed[ character ];

            //
            // Loop through and look for rooms
			for ( int u = 0; u < numVisibleUpgrades; ++u )
			{
				if (GetUpgradeType( character, u ) == eUpgradeType.ROOM)
				{
					++numRoomUpgradesVisible;
				}
			}

            return numRoomUpgradesVisible;
        }

        public int GetNumStickersUnlocked(eCharacterName character)
        {
            int numUpgradesRevealed = m_NumUpgradesRevealed[character];
            int numStickersUnlocked = 0;


            for (int i = 0; i < numUpgradesRevealed; ++i)
            {
                if (GetUpgradeType(character, i) == eUpgradeType.STICKER)
                {
                    ++numStickersUnlocked;
                }
            }

            return numStickersUnlocked;
        }

        /// <summary>
        /// Sums over the dictionary keys, which Initialize filled with every character enum value.
        /// </summary>
        public int GetTotalNumStickersUnlocked()
        {
            int numStickers = 0;

            foreach (eCharacterName character in m_NumUpgradesRevealed.Keys)
            {
                numStickers += GetNumStickersUnlocked(character);
            }

            return numStickers;
        }

        public int GetNumCommonRoomUpgradesVisible(eCharacterName character)
        {
            //
            // Remeber how many things visible
            int numRoomUpgradesVisible = 0;
            int numVisibleUpgrades = m_NumUpgradesRevealed[character];

            //
            // Loop through and look for rooms
            for (int u = 0; u < numVisibleUpgrades; ++u)
            {
                if (GetUpgradeType(character, u) == eUpgradeType.COMMON_ROOM)
                {
                    ++numRoomUpgradesVisible;
                }
            }

            return numRoomUpgradesVisible;
        }

        /// <summary>
        /// Returns true only when every character's next cost is negative, meaning no character has
        /// an upgrade left to reveal.
        /// </summary>
        public bool HasUnlockedEverything()
        {
            eCharacterName[] characters = (eCharacterName[])Enum.GetValues(typeof(eCharacterName));
            for (int i = 0; i < characters.Length; ++i)
            {
                if (GetNextUpgradeCost(characters[i]) >= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Zeroes each count both in memory and in the save data, then removes the crate flags so
        /// HasCrateToDrop falls back to its default.
        /// </summary>
        public void ResetAllRooms()
        {
            //
            // Ordering seems to change!  Let's make sure we have the same order and wipe ALL our data!
            eCharacterName[] characters = (eCharacterName[])Enum.GetValues(typeof(eCharacterName));
            for (int i = 0; i < characters.Length; ++i)
            {
                m_NumUpgradesRevealed[characters[i]] = 0;

                //
                // Save how many upgrades we've revealed
                string saveKey = String.Format(CHARACTER_NUM_UPGRADES_REVEALED_SAVE_KEY_FORMAT, characters[i]);
                SaveManager.Instance.Save(saveKey, 0);
            }

            ResetToDefault();
        }

        /// <summary>
        /// Yields the index of the last revealed upgrade, or -1 when none has been revealed.
        /// </summary>
        public int GetCurrentUpgradeLevel(eCharacterName character)
        {
            return m_NumUpgradesRevealed[character] - 1;
        }

        public int GetTotalNumUpgradesUnlocked()
        {
            int totalUpgradesUnlocked = 0;

            foreach (eCharacterName character in m_NumUpgradesRevealed.Keys)
            {
                totalUpgradesUnlocked += m_NumUpgradesRevealed[character];
            }

            return totalUpgradesUnlocked;
        }

        public int GetTotalNumCostumesUnlocked()
        {
            int totalCostumesUnlocked = 0;

            foreach (eCharacterName character in m_NumUpgradesRevealed.Keys)
            {
                int numUpgrades = m_NumUpgradesRevealed[character];
                for (int u = 0; u < numUpgrades; ++u)
                {
                    if (GetUpgradeType(character, u) == eUpgradeType.COSTUME)
                    {
                        ++totalCostumesUnlocked;
                    }
                }
            }

            return totalCostumesUnlocked;
        }

        /// <summary>
        /// Being static, this reads the save directly and needs no initialized instance, though it
        /// does use CharacterPackManager. The default applies only while the key is absent: true
        /// for characters that are not free, false for free ones.
        /// </summary>
        public static bool HasCrateToDrop(eCharacterName character)
        {
            string saveKey = String.Format(CHARACTERS_WITH_CRATES_TO_DROP_SAVE_KEY_FORMAT, character.ToString());
            // Characters who you don't have spawn with crates ready
            bool defaultValue = !CharacterPackManager.Instance.IsCharacterFree(character);
            return SaveManager.Instance.Load(saveKey, defaultValue);
        }
        public static void HasDroppedCrate(eCharacterName character)
        {
            string saveKey = String.Format(CHARACTERS_WITH_CRATES_TO_DROP_SAVE_KEY_FORMAT, character.ToString());
            SaveManager.Instance.Save(saveKey, false);
        }

        /// <summary>
        /// Removing the keys, rather than saving false, lets the default in HasCrateToDrop apply
        /// again.
        /// </summary>
        public static void ResetToDefault()
        {
            eCharacterName[] characters = (eCharacterName[])Enum.GetValues(typeof(eCharacterName));
            for (int i = 0; i < characters.Length; ++i)
            {
                string saveKey = String.Format(CHARACTERS_WITH_CRATES_TO_DROP_SAVE_KEY_FORMAT, characters[i].ToString());
                SaveManager.Instance.Remove(saveKey);
            }
        }

        /// <summary>
        /// Reads the saved counts instead of the dictionary, so it works without the instance. It
        /// returns true as soon as any character has at least one revealed upgrade.
        /// </summary>
        public static bool HasCompletedFreeLoop()
        {
            eCharacterName[] characters = (eCharacterName[])Enum.GetValues(typeof(eCharacterName));
            for (int i = 0; i < characters.Length; ++i)
            {
                string saveKey = String.Format(CHARACTER_NUM_UPGRADES_REVEALED_SAVE_KEY_FORMAT, characters[i]);
                int level = SaveManager.Instance.Load(saveKey, 0);
                if(level > 0)
                {
                    return true;
                }
            }
            return false;
        }
	}
}
