/*
 * Maps puzzle piece objects, by GameObject name, to sprite-swap entries set up in the inspector.
 * When a piece is placed or removed, the matching LandanoSprite switches to its placed or removed
 * sprite. InitializeData must run before OnSpritePlaced so the lookup is filled. SetAssetVisuals
 * must run before the first swap because each sprite is fetched lazily from those visuals.
 * ReleaseSprites drops the cached sprites and empties the lookup, so InitializeData must run again
 * before the handler is reused.
 */
using System.Collections.Generic;
using UnityEngine;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.MicroGames
{
	public class PuzzleMicroGameSpriteSwapHandler : MonoBehaviour
	{
		public bool m_HasBeenInitialized;

		[SerializeField]
		private List<SpriteSwapData> m_ObjectSwapData;

		private AssetVisual m_AssetVisuals;
		private Dictionary<string, SpriteSwapData> m_SpriteSwapDictionary =
			new Dictionary<string, SpriteSwapData>();

		public void InitializeData()
		{
			for (int i = 0; i < m_ObjectSwapData.Count; ++i)
			{
				// If two entries share an object name, only the first is kept and later ones are
				// skipped instead of throwing.
				if (!m_SpriteSwapDictionary.ContainsKey(m_ObjectSwapData[i].m_ObjectName))
				{
					m_SpriteSwapDictionary.Add(m_ObjectSwapData[i].m_ObjectName, m_ObjectSwapData[i]);
				}
			}
		}

		public void SetAssetVisuals(AssetVisual assetVisuals)
		{
			m_AssetVisuals = assetVisuals;
		}

		public GameObject OnSpritePlaced(PuzzleMicroGamePiecesController.TrayPuzzlePiece piece, bool isBeingPlaced)
		{
			if (m_SpriteSwapDictionary.ContainsKey(piece.m_PieceObject.name))
			{
				var pieceData = m_SpriteSwapDictionary[piece.m_PieceObject.name];
				if (pieceData.m_ToggleObjectOnPlace)
				{
					piece.m_PieceObject.SetActive(!isBeingPlaced);
				}
				HandleSpriteSwapping(pieceData, isBeingPlaced);

				// The sprite's GameObject is returned only when the piece ends up inactive, which
				// happens when the toggle hid it on placing. Otherwise the method returns null.
				if (!piece.m_PieceObject.activeSelf)
				{
					return pieceData.m_LandanoSprite.gameObject;
				}
			}

			return null;
		}

		/// <summary>
		/// Same logic as the piece overload, keyed on a bare GameObject's name.
		/// </summary>
		public GameObject OnSpritePlaced(GameObject gameObject, bool isBeingPlaced)
		{
			if (m_SpriteSwapDictionary.ContainsKey(gameObject.name))
			{
				var pieceData = m_SpriteSwapDictionary[gameObject.name];
				if (pieceData.m_ToggleObjectOnPlace)
				{
					gameObject.SetActive(!isBeingPlaced);
				}
				HandleSpriteSwapping(pieceData, isBeingPlaced);

				if (!gameObject.activeSelf)
				{
					return pieceData.m_LandanoSprite.gameObject;
				}
			}

			return null;
		}

		public void ReleaseSprites()
		{
			foreach (var key in m_SpriteSwapDictionary.Keys)
			{
				m_SpriteSwapDictionary[key].m_LandanoSprite = null;
			}
			m_SpriteSwapDictionary.Clear();
		}

		private void HandleSpriteSwapping(SpriteSwapData pieceData, bool isBeingPlaced)
		{
			// The first swap resolves the sprite and caches it on the shared entry, so later swaps
			// skip the lookup until ReleaseSprites clears it.
			if (pieceData.m_LandanoSprite == null)
			{
				pieceData.m_LandanoSprite = m_AssetVisuals.GetAsset<LandanoSprite>(pieceData.m_LandanoSpriteVisualName);
			}
			if (isBeingPlaced)
			{
				pieceData.m_LandanoSprite.SwitchSprite(pieceData.m_PlacedSpriteName);
			}
			else
			{
				pieceData.m_LandanoSprite.SwitchSprite(pieceData.m_RemovedSpriteName);
			}
		}

		[System.Serializable]
		private class SpriteSwapData
		{
			[SerializeField]
			public string m_ObjectName;
			[SerializeField]
			public string m_LandanoSpriteVisualName;
			[SerializeField]
			public string m_PlacedSpriteName;
			[SerializeField]
			public string m_RemovedSpriteName;
			[SerializeField]
			public bool m_ToggleObjectOnPlace;
			public LandanoSprite m_LandanoSprite;
		}
	}
}
