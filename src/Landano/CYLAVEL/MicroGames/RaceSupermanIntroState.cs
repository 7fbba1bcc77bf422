/*
 * Intro of the race. Resetting puts both characters on their start animations, binds the intro
 * timeline and applies its first frame, and zeroes the Superman ratio and the speed-line flag.
 * Each update places Superman at the ratio and, once the flag is on, advances the speed lines.
 * Beginning starts the wind and flight sounds, and ending snaps Superman to his range maximum. The
 * timeline calls the two race-animation triggers.
 */
using UnityEngine;
using UnityEngine.Playables;
using Landano.CYLAVEL.Common;
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MicroGames
{
	public class RaceSupermanIntroState : MicroGameIntroState
	{
		private const string SUPERGIRL_INTRO_ANIMATION_NAME = "SG_Start";
		private const string SUPERGIRL_RACE_ANIMATION_NAME = "SG_Race";
		private const string SUPERMAN_INTRO_ANIMATION_NAME = "SM_Start";
		private const string SUPERMAN_RACE_ANIMATION_NAME = "SM_Race";
		private const string WIND_SFX = "CYLAVEL_Sg_Rce_Wind";
		private const string FLY_SFX = "CYLAVEL_Sg_Rce_Fly";
		[SerializeField]
		private RaceSupermanController m_Controller;

		private LandanoAnimator m_SupergirlAnimator;
		private LandanoAnimator m_SupermanAnimator;

		/// <summary>
		/// Serialized 0 to 1 position for Superman. It is reset to 0 and read every update, but
		/// nothing in this class changes it in between.
		/// </summary>
		[SerializeField]
		private float m_SupermanRatio;
		[SerializeField]
		private bool m_SpeedLinesActive;

		public override void ResetState()
		{
			base.ResetState();
			m_SupermanRatio = 0.0f;
			m_SpeedLinesActive = false;

			m_SupergirlAnimator = m_MicroGameContext.MicroGameVisual.GetAsset<LandanoAnimator>(RaceSupermanController.VisualNames.SUPERGIRL_ANIMATION_NAME);
			m_SupergirlAnimator.Play(SUPERGIRL_INTRO_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
			m_SupermanAnimator = m_MicroGameContext.MicroGameVisual.GetAsset<LandanoAnimator>(RaceSupermanController.VisualNames.SUPERMAN_ANIMATION_NAME);
			m_SupermanAnimator.Play(SUPERMAN_INTRO_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);

			m_MicroGameContext.BindTimelineToVisual(m_IntroTimeline);
			// Evaluating at time 0 shows the timeline's first frame immediately, before the state
			// begins playing it.
			m_IntroTimeline.initialTime = 0;
			m_IntroTimeline.Evaluate();
		}

		public override void ReleaseState()
		{
			base.ReleaseState();

			m_SupergirlAnimator = null;
			m_SupermanAnimator = null;
		}

		public override void UpdateState()
		{
			base.UpdateState();

			m_Controller.UpdateSuperman(m_SupermanRatio);
			if (m_SpeedLinesActive)
			{
				// Minus the time left makes the speed-line clock reach the play state's last
				// elapsed time exactly as the intro ends. For example, with 2 s left, lines use
				// that time minus 2. New lines may spawn here.
				m_Controller.UpdateSpeedLinesNonPlayState(-m_StateTimer.TimeLeft, false);
			}
		}

		public override void OnBegin()
		{
			base.OnBegin();

			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = WIND_SFX,
			});

			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = FLY_SFX
			});
		}

		public override void OnEnd()
		{
			base.OnEnd();

			// Puts Superman at his range maximum at the end of the intro, whatever the ratio
			// reached.
			m_Controller.UpdateSuperman(1.0f);
		}

		// These are triggered by the timeline
		public void TriggerSupermanRaceAnimation()
		{
			m_SupermanAnimator.Play(SUPERMAN_RACE_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
		}

		public void TriggerSupergirlRaceAnimation()
		{
			m_SupergirlAnimator.Play(SUPERGIRL_RACE_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
		}
	}
}
