/*
 * Locker playing state. On begin it binds its own timeline and plays the ambiance and code-reveal
 * sounds. Once the reveal animation finishes, it starts the hand hint timer. When memorization
 * completes, it plays the timeline along with the closing sounds.
 */
using UnityEngine;
using UnityEngine.Playables;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
	public class OpenLockerGamePlayingState : MemorySequencePlayingState
	{
		private const string AMBIANCE_EVENT = "AMBIANCE_EVENT";
		private const string CODE_UP_EVENT = "CODE_UP_EVENT";
		private const string CODE_DOWN_EVENT = "CODE_DOWN_EVENT";
		private const string SCHOOL_BELL_EVENT = "SCHOOL_BELL_EVENT";

		[SerializeField]
		private PlayableDirector m_PlayableDirector;
		[SerializeField]
		private PlayableAsset m_PlayableAsset;

		public override void OnBegin()
		{
			// The asset and its binding are applied before base.OnBegin runs.
			m_PlayableDirector.playableAsset = m_PlayableAsset;
			m_MicroGameContext.BindTimelineToVisual(m_PlayableDirector);

			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = AMBIANCE_EVENT
			});

			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = CODE_UP_EVENT
			});

			base.OnBegin();
		}

		public override void OnRevealAnimDone()
		{
			base.OnRevealAnimDone();
			StartHandHintTimer();
		}

		public override void ResetState()
		{
			base.ResetState();
			m_PlayableDirector.Stop();
		}

		protected override void OnMemorizeComplete()
		{
			base.OnMemorizeComplete();
			// The timeline assigned in OnBegin plays only from this point, and ResetState stops
			// it.
			m_PlayableDirector.Play();

			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = CODE_DOWN_EVENT
			});

			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = SCHOOL_BELL_EVENT
			});
		}
	}
}
