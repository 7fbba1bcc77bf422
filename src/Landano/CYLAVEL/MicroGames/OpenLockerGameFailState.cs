/*
 * Locker fail state. It swaps in its own timeline asset and an unhappy face before the base fail
 * logic runs, and pops the speech bubble with a sound when OnFailAnimationDone is called.
 * ResetState fetches the bubble and face from the context visual and rewinds the timeline, so it
 * must run before OnBegin uses the face sprite.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
	public class OpenLockerGameFailState : MicroGameFailState
	{
		private const string SAD_FACE_EVENT = "SAD_FACE_EVENT";

		private const float DEFAULT_STATE_DURATION = 2f;
		private const string VISUALS_REF_KEY = "LockVisuals";
		private const string SPEECH_BUBBLE_REF_KEY = "SpeechBubble";
		private const string FACE_LANDANO_SPRITE_REF_KEY = "Face";
		private const string FAIL_FACE_SPRITE_ID = "Bumblebee_Unhappy";

		private const float BUBBLE_ANIMATION_DURATION = 0.35f;
		private readonly Vector3 BUBBLE_PUNCH_SCALE_SIZE = new Vector3(1.5f, 1.5f, 1f);

		private Transform m_SpeechBubble;
		[SerializeField]
		private PlayableAsset m_PlayableAsset;
		private LandanoSprite m_FaceSprite;


		protected override float StateDuration => DEFAULT_STATE_DURATION;

		public override void OnBegin()
		{
			// The asset is set and bound before base.OnBegin so the base starts with it in place.
			m_FailTimeline.playableAsset = m_PlayableAsset;
			m_MicroGameContext.BindTimelineToVisual(m_FailTimeline);
			m_FaceSprite.SwitchSprite(FAIL_FACE_SPRITE_ID);
			base.OnBegin();
		}

		public void OnFailAnimationDone()
		{
			m_SpeechBubble.DOScale(BUBBLE_PUNCH_SCALE_SIZE, BUBBLE_ANIMATION_DURATION).SetEase(Ease.OutBounce);
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = SAD_FACE_EVENT
			});
		}

		public override void ResetState()
		{
			var visuals = ((MicroGameContext)m_CurrentContext).MicroGameVisual;
			m_SpeechBubble = visuals.GetAsset<Transform>(SPEECH_BUBBLE_REF_KEY);
			m_FaceSprite = visuals.GetAsset<LandanoSprite>(FACE_LANDANO_SPRITE_REF_KEY);

			// A scale of (0, 0, 1) hides the bubble until the bounce grows it to 1.5.
			m_SpeechBubble.localScale = Vector3.forward;
			m_FailTimeline.Stop();
			m_FailTimeline.time = 0;
			m_FailTimeline.Evaluate();

			base.ResetState();
		}
	}
}
