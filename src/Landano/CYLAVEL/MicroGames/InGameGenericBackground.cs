using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The background several micro games share: set for a game's character, it shows that character's background in
	/// the game's visuals.
	/// </summary>
	public class InGameGenericBackground : MonoBehaviour
	{
		#region Vars
		/// <summary>
		/// The name of the background's sprite in the visuals.
		/// </summary>
		[SerializeField]
		private string m_BackgroundName = "GenericBackground";
		#endregion

		#region Public Methods
		/// <summary>
		/// Switches the visuals' background sprite to the one named after the character.
		/// </summary>
		public void Set(eCharacterName character, AssetVisual visuals)
		{
			visuals.GetAsset<LandanoSprite>(m_BackgroundName).SwitchSprite(character.ToString());
		}
		#endregion
	}
}
