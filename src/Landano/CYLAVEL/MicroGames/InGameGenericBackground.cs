using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The background the micro games share: the visual's generic background shows the backdrop of the game's
	/// character.
	/// </summary>
	public class InGameGenericBackground : MonoBehaviour
	{
		#region Constants
		private const string GENERIC_BACKGROUND_KEY = "GenericBackground";
		/// <summary>
		/// The backdrop sprite of a character, by the character's name.
		/// </summary>
		private const string BACKGROUND_SPRITE_FORMAT = "Background_{0}";
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the character's backdrop on the visual's generic background, if the visual has one.
		/// </summary>
		public void Set(eCharacterName character, AssetVisual visual)
		{
			LandanoSprite background = visual.GetAsset<LandanoSprite>(GENERIC_BACKGROUND_KEY);
			if(background != null)
			{
				background.SwitchSprite(string.Format(BACKGROUND_SPRITE_FORMAT, character));
			}
		}
		#endregion
	}
}
