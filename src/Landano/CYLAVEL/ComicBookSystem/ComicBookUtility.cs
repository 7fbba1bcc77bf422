/*
 * Static helpers for the comic book screens: one builds cover sprite names per character and
 * resolution, and one reads the saved list of newly unlocked microgames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Landano.CYLAVEL.MicroGames;
using Landano.CYLAVEL.GameScene;

namespace Landano.CYLAVEL.ComicBookSystem
{
    public class ComicBookUtility
    {
        // - Consts - //
        public static readonly Dictionary<eCharacterName, string> CHARACTER_INITIAL_KEYS = new Dictionary<eCharacterName, string>()
        {
            { eCharacterName.BAT_GIRL,          "BG" },
            { eCharacterName.BUMBLEBEE,         "BB" },
            { eCharacterName.GREEN_LANTERN,     "GL" },
            { eCharacterName.SUPER_GIRL,        "SG" },
            { eCharacterName.WONDER_WOMAN,      "WW" },
            { eCharacterName.ZATANNA,           "ZT" },
        };

        /// <summary>
        /// Appended to a cover name to select the low-res or high-res atlas sprite.
        /// </summary>
        private const string COMIC_BOOK_ICON_NAME_LOW_RES_SUFFIX    =   "_Small";
        private const string COMIC_BOOK_ICON_NAME_HIGH_RES_SUFFIX    =   "_Large";

        private static readonly Dictionary<eCharacterName, string> COMIC_BOOK_ICON_FOR_CHARACTER = new Dictionary<eCharacterName, string>()
        {
            { eCharacterName.BAT_GIRL,          "Cover_BG"},
            { eCharacterName.BUMBLEBEE,         "Cover_BB"},
            { eCharacterName.GREEN_LANTERN,     "Cover_GL"},
            { eCharacterName.SUPER_GIRL,        "Cover_SG"},
            { eCharacterName.WONDER_WOMAN,      "Cover_WW"},
            { eCharacterName.ZATANNA,           "Cover_ZT"},
        };

        /// <summary>
        /// Returns the character's cover name plus the resolution suffix; an eCharacterName not
        /// listed in the dictionary makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static string GetComicSpriteNameForCharacter(eCharacterName character, bool isHighRes)
        {
            string suffix = COMIC_BOOK_ICON_NAME_LOW_RES_SUFFIX;
            if (isHighRes)
            {
                suffix = COMIC_BOOK_ICON_NAME_HIGH_RES_SUFFIX;
            }
            return COMIC_BOOK_ICON_FOR_CHARACTER[character] + suffix;
        }

        /// <summary>
        /// The saved value is a semicolon-separated list; empty pieces are skipped, so "a;;b;"
        /// gives [a, b], and null or empty data gives an empty list.
        /// </summary>
        public static List<string> GetNewlyUnlockedMicroGames()
        {
            string saveData = MicroGameSaveDataHandler.NewlyUnlockedMicroGames;
            List<string> games = new List<string>();
            if (string.IsNullOrEmpty(saveData))
            {
                return games;
            }

            string[] numbers = saveData.Split(';');
            foreach (string nb in numbers)
            {
                if (string.IsNullOrEmpty(nb))
                {
                    continue;
                }
                games.Add(nb);
            }
            return games;
        }
    }
}
