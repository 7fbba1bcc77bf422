/*
 * Fail outcome of the race. On entering, Supergirl plays her losing animation and Superman his
 * winning one, and both glide forward. Each update then moves the speed lines off screen at double
 * speed from the play-time clock, without spawning new ones.
 */
using UnityEngine;
using Landano.CYLAVEL.Common;
using TelraTia.LandanoAnimations;

namespace Landano.CYLAVEL.MicroGames
{
	public class RaceSupermanFailState : MicroGameFailState
	{
		private const string SUPERGIRL_FAIL_ANIMATION_NAME = "SG_Lose";
		private const string SUPERMAN_WIN_ANIMATION_NAME = "SM_Win";
		[SerializeField]
		private RaceSupermanController m_Controller;

		public override void OnBegin()
		{
			base.OnBegin();

			m_MicroGameContext.MicroGameVisual.GetAsset<LandanoAnimator>(RaceSupermanController.VisualNames.SUPERGIRL_ANIMATION_NAME).
				Play(SUPERGIRL_FAIL_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
			m_MicroGameContext.MicroGameVisual.GetAsset<LandanoAnimator>(RaceSupermanController.VisualNames.SUPERMAN_ANIMATION_NAME).
				Play(SUPERMAN_WIN_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
			m_Controller.ApplySlowDownMomentum();
		}

		public override void UpdateState()
		{
			base.UpdateState();

			m_Controller.UpdateSpeedLinesNonPlayState(m_StateTimer.TimeSpent);
		}
	}
}
