using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Class that keeps a list of all MicroGames part of the game.
	/// </summary>
	[CreateAssetMenu(fileName = "MicroGameList", menuName = "ScriptableObjects/CYLAVEL/MicroGameList")]
	public class MicroGameList : ScriptableObject
	{
		/// <summary>
		/// Order here is the order the provider returns unlocked games.
		/// </summary>
		public List<MicroGameData> MicroGames = new List<MicroGameData>();
	}
}
