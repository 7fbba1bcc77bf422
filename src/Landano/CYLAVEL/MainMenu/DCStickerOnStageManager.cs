using System;
using UnityEngine;

using Landano.CYLAVEL.CYLAVELExtentions;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL.MainMenu
{
	/// <summary>
	/// The main menu's sticker stage: it shows the stickers the crates have revealed, brings out the one a crate reveals
	/// in front of the others, and keeps the stickers lower on the stage in front of those above them.
	/// </summary>
	public class DCStickerOnStageManager : StickerOnStageManager
	{
		#region Constants
		/// <summary>
		/// The depth between two stickers, one above the other.
		/// </summary>
		private const float DEPTH_STEP = 1f;
		#endregion

		#region Vars
		/// <summary>
		/// The local depth of a sticker being revealed, in front of the stage.
		/// </summary>
		[SerializeField]
		private float m_RevealDepth = -10f;

		private Sticker m_RevealingSticker;
		#endregion

		#region Public Methods
		/// <summary>
		/// Brings the sticker of the given id on the stage, in front, for its reveal.
		/// </summary>
		/// <param name="stickerID">The sticker's id (its upgrade's name without the "Sticker_" prefix)</param>
		/// <returns>The sticker</returns>
		public Sticker RevealSticker(string stickerID)
		{
			m_RevealingSticker = m_Stickers.Find(sticker => sticker.StickerID == stickerID);
			AddStickerOnStage(m_RevealingSticker);
			m_RevealingSticker.InitializeReveal(m_RevealDepth);
			return m_RevealingSticker;
		}

		/// <summary>
		/// The sticker's reveal is over: it takes its place among the others.
		/// </summary>
		public void OnStickerRevealed()
		{
			m_RevealingSticker.OnRevealComplete();
			m_RevealingSticker = null;
			SortStickerDepth();
		}

		/// <summary>
		/// Puts the stickers lower on the stage in front of those above them.
		/// </summary>
		public void SortStickerDepth()
		{
			m_StickersOnStage.Sort((x, y) => x.MainAssetTransform.position.y.CompareTo(y.MainAssetTransform.position.y));
			for (int i = 0; i < m_StickersOnStage.Count; i++)
			{
				m_StickersOnStage[i].MainAssetTransform.SetLocalDepth(i * DEPTH_STEP);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Shows the stickers the crates have revealed.
		/// </summary>
		private void Start()
		{
			RoomUpgradeLevels upgradeLevels = SingletonComponent<RoomUpgradeLevels>.Instance;
			foreach (eCharacterName character in Enum.GetValues(typeof(eCharacterName)))
			{
				for (int level = 0; level <= upgradeLevels.GetCurrentUpgradeLevel(character); level++)
				{
					if (upgradeLevels.GetUpgradeType(character, level) == RoomUpgradeLevels.eUpgradeType.STICKER)
					{
						string stickerID = upgradeLevels.GetUpgradeString(character, level).Replace("Sticker_", string.Empty);
						AddStickerOnStage(m_Stickers.Find(sticker => sticker.StickerID == stickerID));
					}
				}
			}
			SortStickerDepth();
		}
		#endregion
	}
}
