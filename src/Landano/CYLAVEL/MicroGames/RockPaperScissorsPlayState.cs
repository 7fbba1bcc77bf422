/*
 * Play state for rock-paper-scissors. It runs the reveal-done handler before the base begin, sets
 * the context's out-of-time flag when the timer expired so the fail state picks the no-response
 * timeline, and starts the hand-hint timer after memorizing starts.
 */
using UnityEngine;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.Common;
using TelraTia.LandanoAudio;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
	public class RockPaperScissorsPlayState : MemorySequencePlayingState
	{

		public override void OnBegin()
		{
			OnRevealAnimDone();
			base.OnBegin();
		}

		public override void OnEnd()
		{
			if (HasTimerExpired)
			{
				((RockPaperScissorsContext)m_MicroGameContext).m_HasRunOutOfTime = true;			
			}
			base.OnEnd();
		}

		protected override void StartMemorize()
		{
			base.StartMemorize();
			StartHandHintTimer();
		}
	}
}
