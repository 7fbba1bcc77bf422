/*
 * Fail outcome of rock-paper-scissors. It tints the flash sprite with the serialized colour and
 * plays the selection-move sound only when time did not run out. The base state then runs the fail
 * timeline, which is the no-response timeline when the context flag says time ran out.
 */
using UnityEngine;
using UnityEngine.Playables;
using TelraTia.LandanoAnimations;
using TelraTia.LandanoAudio;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MicroGames
{
	public class RockPaperScissorsFailState : MicroGameFailState
	{
		private const string SELECTION_MOVE_SFX = "CYLAVEL_GlRps_Move";
		private const string FLASH_ASSET_NAME = "ColouredFlash";
		[SerializeField]
		protected PlayableDirector m_FailTimeline_NoResponse;
		[SerializeField]
		private Color m_FailFlashColour;
		protected override PlayableDirector FailTimeline
		{
			get
			{
				if (((RockPaperScissorsContext)m_CurrentContext).m_HasRunOutOfTime)
				{
					return m_FailTimeline_NoResponse;
				}
				else
				{
					return m_FailTimeline;
				}
			}
		}

		public override void OnBegin()
		{
			LandanoSprite flash = m_MicroGameContext.MicroGameVisual.GetAsset<LandanoSprite>(FLASH_ASSET_NAME);
			flash.color = m_FailFlashColour;
			bool endedOnTime = ((RockPaperScissorsContext)m_CurrentContext).m_HasRunOutOfTime;
			if (!endedOnTime)
			{
				GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
				{
					Key = SELECTION_MOVE_SFX
				});
			}
			// The base begin runs last, so the flash colour and sound are already set when it
			// starts.
			base.OnBegin();
		}
	}
}
