using System.Collections.Generic;
using DG.Tweening;
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Flashes what a puzzle piece shows when it is placed: its sprites take the flash colour at once and fade back to
	/// their own colour.
	/// </summary>
	public class PuzzleMicroGamePieceFlasher : MonoBehaviour
	{
		#region Vars
		/// <summary>
		/// Seconds a flash takes to fade.
		/// </summary>
		[SerializeField]
		private float m_FlashDuration = 0.4f;

		private readonly List<Tween> m_Flashes = new List<Tween>();

		/// <summary>
		/// The colour of each sprite flashed, from before its first flash.
		/// </summary>
		private readonly Dictionary<LandanoSprite, Color> m_OwnColors = new Dictionary<LandanoSprite, Color>();
		#endregion

		#region Public Methods
		/// <summary>
		/// Flashes the sprites of the object (its own and its children's) in the colour.
		/// </summary>
		/// <param name="visual">The game's visual the object is part of</param>
		/// <param name="flashedObject">The placed piece, or the part its placing swapped in</param>
		/// <param name="color">The colour of the flash</param>
		/// <param name="centerOnPiece">Whether the object is the piece itself rather than a swapped part; the flash is
		/// on the object's own sprites, so it sits where the object is either way</param>
		public void FlashColor(AssetVisual visual, GameObject flashedObject, Color color, bool centerOnPiece)
		{
			foreach(LandanoSprite sprite in flashedObject.GetComponentsInChildren<LandanoSprite>(true))
			{
				if(!m_OwnColors.ContainsKey(sprite))
				{
					m_OwnColors[sprite] = sprite.color;
				}
				sprite.color = color;
				LandanoSprite flashed = sprite;
				m_Flashes.Add(DOTween.To(() => flashed.color, value => flashed.color = value, m_OwnColors[sprite], m_FlashDuration));
			}
		}

		/// <summary>
		/// Stops every flash and gives the sprites back their own colour.
		/// </summary>
		public void ClearAll()
		{
			foreach(Tween flash in m_Flashes)
			{
				flash.Kill();
			}
			m_Flashes.Clear();

			foreach(KeyValuePair<LandanoSprite, Color> ownColor in m_OwnColors)
			{
				if(ownColor.Key != null)
				{
					ownColor.Key.color = ownColor.Value;
				}
			}
			m_OwnColors.Clear();
		}
		#endregion
	}
}
