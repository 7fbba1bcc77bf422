/*
 * Intro for rock-paper-scissors. On begin, it assigns the serialized playable asset and binds the
 * timeline to the visual before the base begin runs. On reset, it stops the timeline after the
 * base reset.
 */
using UnityEngine;
using UnityEngine.Playables;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.MicroGames
{
	public class RockPaperScissorsIntroState : MicroGameIntroState
	{
#region PRIVATE_CONSTANTS
		private const string VISUAL_REF_KEY = "Memorization";
#endregion

#region EDITOR_SERIALIZED_DATA
		[SerializeField]
		private PlayableAsset m_PlayableAsset = null;
#endregion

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
