/*
 * Locker success state. It swaps in its own timeline asset, shows a happy face and plays the
 * unlock sound before the base success logic runs. It pops the speech bubble with a sound when
 * OnSuccessAnimationDone is called. ResetState fetches the bubble and face from the context
 * visual, so it must run before OnBegin.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
	public class OpenLockerGameSuccessState : MicroGameSuccessState
	{
		private const string UNLOCK_PAD_EVENT = "UNLOCK_PAD_EVENT";
		private const string HAPPY_FACE_EVENT = "HAPPY_FACE_EVENT";

		private const float DEFAULT_STATE_DURATION = 2f;
		private const string VISUALS_REF_KEY = "PadVisuals";
		private const string SPEECH_BUBBLE_REF_KEY = "SpeechBubble";
		private const string FACE_LANDANO_SPRITE_REF_KEY = "Face";
		private const string SUCCESS_FACE_SPRITE_ID = "Bumblebee_Happy";

		private const float BUBBLE_ANIMATION_DURATION = 0.35f;
		private readonly Vector3 BUBBLE_PUNCH_SCALE_SIZE = new Vector3(1.5f, 1.5f, 1f);

		[SerializeField]
		private PlayableAsset m_PlayableAsset;

		private Transform m_SpeechBubble;
		private LandanoSprite m_FaceSprite;


		/// <summary>
		/// A fixed 2s replaces the base's timeline-based duration, and is still scaled by the
		/// transition modifier when the base starts the timer.
		/// </summary>
		protected override float StateDuration => DEFAULT_STATE_DURATION;

		public override void OnBegin()
		{
			m_SuccessTimeline.playableAsset = m_PlayableAsset;
			m_MicroGameContext.BindTimelineToVisual(m_SuccessTimeline);
			m_FaceSprite.SwitchSprite(SUCCESS_FACE_SPRITE_ID);
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = UNLOCK_PAD_EVENT
			});
			base.OnBegin();
		}

		public void OnSuccessAnimationDone()
		{
			m_SpeechBubble.DOScale(BUBBLE_PUNCH_SCALE_SIZE, BUBBLE_ANIMATION_DURATION).SetEase(Ease.OutBounce);
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = HAPPY_FACE_EVENT
			});
		}

		public override void ResetState()
		{
			var visuals = ((MicroGameContext)m_CurrentContext).MicroGameVisual;
			m_SpeechBubble = visuals.GetAsset<Transform>(SPEECH_BUBBLE_REF_KEY);
			m_FaceSprite = visuals.GetAsset<LandanoSprite>(FACE_LANDANO_SPRITE_REF_KEY);

			m_SpeechBubble.localScale = Vector3.forward;
			// Rewinds and evaluates so the first frame shows before the next run.
			m_SuccessTimeline.time = 0;
			m_SuccessTimeline.Evaluate();
			base.ResetState();
		}


	}
}
