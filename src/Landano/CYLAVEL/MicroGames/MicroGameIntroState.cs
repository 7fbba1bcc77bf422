using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Intro state of a micro game: plays its optional intro timeline, at the run's speed, and moves on to the play
	/// state when its timer, as long as the timeline or 1 s, runs out.
	/// </summary>
	public class MicroGameIntroState : MicroGameState
	{
		private const float DEFAULT_STATE_DURATION = 1f;

		[SerializeField]
		protected PlayableDirector m_IntroTimeline;

		/// <summary>
		/// Seconds the intro lasts at the run's speed.
		/// </summary>
		public float IntroLength
		{
			get { return StateDuration * m_MicroGameContext.TransitionDurationModifier; }
		}

		/// <summary>
		/// The intro timeline's length, or 1 s without one.
		/// </summary>
		protected override float StateDuration
		{
			get
			{
				if (m_IntroTimeline != null)
				{
					return (float)m_IntroTimeline.duration;
				}
				return DEFAULT_STATE_DURATION;
			}
		}

		public override void OnBegin()
		{
			base.OnBegin();

			if (m_IntroTimeline != null)
			{
				m_IntroTimeline.Play();
				// The inverse speed makes the timeline end with the scaled state timer.
				m_IntroTimeline.playableGraph.GetRootPlayable(0).SetSpeed(1 / (double)m_MicroGameContext.TransitionDurationModifier);
			}

			m_StateTimer.Start(m_StateTimer.StartTime * m_MicroGameContext.TransitionDurationModifier);
		}

		public override string GetNextStateId()
		{
			return eMicroGameStateId.PLAY_STATE;
		}

		protected override void OnStateTimerExpired()
		{
			base.OnStateTimerExpired();
			m_IsDone = true;
		}
	}
}
