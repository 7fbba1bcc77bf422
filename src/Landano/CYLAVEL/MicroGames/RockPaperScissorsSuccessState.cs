/*
 * On success, tints the shared coloured flash asset with the serialized success colour and plays
 * the selection move sound, both before the base success state begins.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MicroGames
{
	public class RockPaperScissorsSuccessState : MicroGameSuccessState
	{
		private const string SELECTION_MOVE_SFX = "CYLAVEL_GlRps_Move";

		private const string FLASH_ASSET_NAME = "ColouredFlash";

        /// <summary>
        /// Set in the inspector and applied to the flash each time this state begins.
        /// </summary>
        [SerializeField]
        private Color m_SuccessFlashColour = default;


        public override void OnBegin()
        {
            var flash = m_MicroGameContext.MicroGameVisual.GetAsset<LandanoSprite>(FLASH_ASSET_NAME);
            flash.color = m_SuccessFlashColour;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = SELECTION_MOVE_SFX });

            base.OnBegin();
        }
    }
}
