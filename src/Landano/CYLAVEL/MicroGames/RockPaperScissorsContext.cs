/*
 * Context for the rock-paper-scissors micro-game. It uses the intro state's length as the
 * instruction duration, clears the out-of-time flag on every reset before the base reset, and
 * dispatches sound events by key.
 */
using UnityEngine;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
	public class RockPaperScissorsContext : MemorySequenceContext
	{
		public bool m_HasRunOutOfTime;

		public override string MicroGameConfigKey
		{
			get
			{
				return "RockPaperScissors";
			}
		}

		public override float InstructionDuration
		{
			get
			{
				float introLength = ((MicroGameIntroState)GetState(eMicroGameStateId.INTRO_STATE)).IntroLength;
				return introLength;
			}
		}

		public override void ResetMicroGame()
		{
			m_HasRunOutOfTime = false;
			base.ResetMicroGame();
		}

		public void PlaySFX(string sfx)
		{
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = sfx
			});
		}
	}
}
