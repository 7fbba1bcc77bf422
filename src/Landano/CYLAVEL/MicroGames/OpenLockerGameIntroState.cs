/*
 * Locker intro state that assigns its timeline asset and binds it to the visual before the base
 * intro begins, and stops that timeline on reset.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MicroGames
{
	public class OpenLockerGameIntroState : MicroGameIntroState
	{
		private const string VISUALS_REF_KEY = "Memorization";
		[SerializeField]
		private PlayableAsset m_PlayableAsset;

		public override void OnBegin()
		{
			m_IntroTimeline.playableAsset = m_PlayableAsset;
			m_MicroGameContext.BindTimelineToVisual(m_IntroTimeline);
			base.OnBegin();
		}

		public override void ResetState()
		{
			base.ResetState();
			m_IntroTimeline.Stop();
		}
	}
}
