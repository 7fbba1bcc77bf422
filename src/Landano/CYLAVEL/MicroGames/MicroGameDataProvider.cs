/*
 * Loads the microgame list asset from Resources once, at construction, and filters it by comic
 * book unlock status on request.
 */
using System.Collections.Generic;
using UnityEngine;
using Landano.CYLAVEL.ComicBookSystem;

namespace Landano.CYLAVEL.MicroGames
{
	public class MicroGameDataProvider
	{
		private const string MICRO_GAME_LIST_PATH = "ScriptableObjects/MicroGameList";

		public MicroGameDataProvider()
		{
			MicroGameList = Resources.Load<MicroGameList>(MICRO_GAME_LIST_PATH);
		}

		public MicroGameList MicroGameList { get; private set; }

		public List<MicroGameData> GetUnlockedMicroGames()
		{
			// A new list is built on every call, keeping the asset list's order.
			List<MicroGameData> microGamesList = new List<MicroGameData>();
			if (microGamesList.Count == 0)
			{
				// Throws if the constructor's Resources load found no asset.
				foreach (MicroGameData microGame in MicroGameList.MicroGames)
				{
					if (SingletonComponent<ComicBookDataManager>.Instance.IsComicBookUnlocked(microGame.MicroGameID))
					{
						microGamesList.Add(microGame);
					}
				}
			}

			return microGamesList;
		}
	}
}
