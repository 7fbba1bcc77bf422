/*
 * Shows the two picks in rock-paper-scissors. Set resolves the sprites from the visuals, resets
 * the enemy's pose, and loads the enemy's pick from the first sequence entry.
 * SetGreenLanternSelection loads the player's pick. Both selection sprites are left at zero scale,
 * so they stay invisible until something scales them up. Set must run first, because
 * SetGreenLanternSelection uses the sprite it caches.
 */
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Extensions;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.MicroGames
{
	public class RockPaperScissorsLayout : MonoBehaviour
	{
		private const string ENEMY_SELECTION = "StarSaphire_Selection";
		private const string ENEMY = "StarSaphire";
		private const string GREEN_LANTERN_SELECTION = "GreenLantern_Selection";
		private const string ENEMY_SPRITE_START_NAME = "StarSaphire01A";
		private LandanoSprite m_EnemySelectionSprite;
		private LandanoSprite m_GreenLanternSelectionSprite;
		private LandanoSprite m_EnemySprite;

		public void Set(List<int> selection, AssetVisual visuals)
		{
			m_EnemySelectionSprite = visuals.GetAsset<LandanoSprite>(ENEMY_SELECTION);
			m_GreenLanternSelectionSprite = visuals.GetAsset<LandanoSprite>(GREEN_LANTERN_SELECTION);
			m_EnemySprite = visuals.GetAsset<LandanoSprite>(ENEMY);
			m_EnemySprite.SwitchSprite(ENEMY_SPRITE_START_NAME);
			m_EnemySelectionSprite.gameObject.SetActive(true);
			m_EnemySelectionSprite.transform.localScale = Vector3.zero;
			m_GreenLanternSelectionSprite.transform.localScale = Vector3.zero;
			// Only the first entry is shown, so the sequence must not be empty.
			int selectedHost = selection[0];
			// The key value is cast to the enum and its name converted to an asset name, so the
			// sprite names must match ROCK, PAPER and SCISSORS after that conversion.
			string selectedHostSprite = ((RockPaperScissorsController.eRockPaperScissorsKeys)selectedHost).ToString().EnumToAssetName();
			m_EnemySelectionSprite.SwitchSprite(selectedHostSprite);
		}

		public void SetGreenLanternSelection(int selection)
		{
			string selectedHostSprite = ((RockPaperScissorsController.eRockPaperScissorsKeys)selection).ToString().EnumToAssetName();
			m_GreenLanternSelectionSprite.SwitchSprite(selectedHostSprite);
			m_GreenLanternSelectionSprite.gameObject.SetActive(true);
			m_GreenLanternSelectionSprite.transform.localScale = Vector3.zero;
		}
	}
}
