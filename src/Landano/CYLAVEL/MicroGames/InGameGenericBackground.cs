using Landano.CYLAVEL.Common;
using TelraTia.Extensions;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The micro games' shared background, held by a game's visuals as "GenericBackground": set for the character
	/// the game is about, it shows that character's background sprite.
	/// </summary>
	public class InGameGenericBackground : MonoBehaviour
	{
		#region Constants
		/// <summary>
		/// The name of the background sprite in a game's visuals.
		/// </summary>
		private const string BACKGROUND_ASSET_NAME = "GenericBackground";

		/// <summary>
		/// A character's background sprite, by the character's asset name: "Background_WonderWoman".
		/// </summary>
		private const string BACKGROUND_SPRITE_FORMAT = "Background_{0}";
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the character's background on the visuals' background sprite, if they hold one.
		/// </summary>
		public void Set(eCharacterName character, AssetVisual visual)
		{
			LandanoSprite background = visual.GetAsset<LandanoSprite>(BACKGROUND_ASSET_NAME);
			if (background != null)
			{
				background.SwitchSprite(string.Format(BACKGROUND_SPRITE_FORMAT, character.ToString().EnumToAssetName()));
			}
		}
		#endregion
	}
}
