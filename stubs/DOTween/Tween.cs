// Part of the stand-in for DOTween (DG.Tweening): what tweeners and sequences share. A tween that no sequence holds
// plays on the frame loop in scaled time: it waits its delay, plays its loops, calls onComplete at the end and is
// killed; a tween whose target object was destroyed is killed (DOTween's safe mode).
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
	/// <summary>
	/// A tween: a <see cref="Tweener"/> or a <see cref="Sequence"/>.
	/// </summary>
	public abstract class Tween
	{
		#region Constants
		/// <summary>
		/// How far back eases overshoot, and the amplitude of elastic eases.
		/// </summary>
		internal const float EASE_OVERSHOOT = 1.70158f;
		#endregion

		#region Public fields
		/// <summary>
		/// The object the tween animates (null for a generic tween).
		/// </summary>
		public object target;

		/// <summary>
		/// Called when the tween completes.
		/// </summary>
		public TweenCallback onComplete;
		#endregion

		#region Vars
		/// <summary>
		/// The duration of one loop, in seconds.
		/// </summary>
		internal float m_Duration;

		/// <summary>
		/// The wait before the tween starts, in seconds.
		/// </summary>
		internal float m_Delay;

		/// <summary>
		/// The ease of each loop.
		/// </summary>
		internal Ease m_Ease;

		/// <summary>
		/// The number of loops (-1 for endless).
		/// </summary>
		internal int m_Loops = 1;

		/// <summary>
		/// How each loop after the first plays.
		/// </summary>
		internal LoopType m_LoopType = LoopType.Restart;

		/// <summary>
		/// Whether the tween advances with the frames.
		/// </summary>
		internal bool m_IsPlaying = true;

		/// <summary>
		/// Whether the tween is alive: not killed.
		/// </summary>
		internal bool m_IsActive = true;

		/// <summary>
		/// Whether a sequence holds the tween (it plays it, and it is not killed when it completes).
		/// </summary>
		internal bool m_IsSequenced;

		/// <summary>
		/// Whether the tween took its start values.
		/// </summary>
		private bool m_IsStarted;

		/// <summary>
		/// Whether the tween is at its end.
		/// </summary>
		private bool m_IsComplete;

		/// <summary>
		/// The time waited of the delay.
		/// </summary>
		private float m_DelayElapsed;

		/// <summary>
		/// The time played since the delay, over all loops.
		/// </summary>
		private float m_Elapsed;
		#endregion

		#region Internal properties
		/// <summary>
		/// The time all loops take (endless counts as one loop).
		/// </summary>
		internal float FullDuration
		{
			get
			{
				return m_Duration * (m_Loops < 0 ? 1 : m_Loops);
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Advances a playing tween by the frame's time: first its delay, then its loops.
		/// </summary>
		/// <param name="deltaTime">The frame's scaled time</param>
		internal void Advance(float deltaTime)
		{
			if(!m_IsPlaying || !m_IsActive)
			{
				return;
			}
			if(m_DelayElapsed < m_Delay)
			{
				m_DelayElapsed += deltaTime;
				if(m_DelayElapsed < m_Delay)
				{
					return;
				}
				deltaTime = m_DelayElapsed - m_Delay;
			}
			Goto(m_Elapsed + deltaTime);
		}

		/// <summary>
		/// Puts the tween at the given time played since its delay, over all loops, and sets the values it animates.
		/// At its end it calls onComplete and, when no sequence holds it, is killed.
		/// </summary>
		/// <param name="elapsed">The time played</param>
		internal void Goto(float elapsed)
		{
			if(!m_IsActive)
			{
				return;
			}
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if(target is UnityEngine.Object && unityTarget == null)
			{
				TweenExtensions.Kill(this);
				return;
			}
			if(!m_IsStarted)
			{
				m_IsStarted = true;
				Startup();
			}

			int previousLoop;
			float previousPosition = Position(m_Elapsed, out previousLoop);
			int loop;
			float position = Position(elapsed, out loop);
			m_Elapsed = elapsed;
			if(loop != previousLoop)
			{
				// The end of the loop left, then the start of the new one.
				Apply(previousPosition, IsBackwards(previousLoop) ? 0f : m_Duration);
				previousPosition = IsBackwards(loop) ? m_Duration : 0f;
			}
			Apply(previousPosition, position);

			bool wasComplete = m_IsComplete;
			m_IsComplete = m_Loops >= 0 && elapsed >= FullDuration;
			if(m_IsComplete && !wasComplete)
			{
				if(onComplete != null)
				{
					onComplete();
				}
				if(!m_IsSequenced)
				{
					TweenExtensions.Kill(this);
				}
			}
		}

		/// <summary>
		/// The eased progress of the tween's ease at a position of one loop.
		/// </summary>
		/// <param name="position">The position in the loop, in seconds</param>
		/// <returns>0 at the start, 1 at the end</returns>
		internal float EasedRatio(float position)
		{
			return EaseManager.Evaluate(m_Ease, null, position, m_Duration, EASE_OVERSHOOT, 0f);
		}

		/// <summary>
		/// Takes the start values, when the tween first plays.
		/// </summary>
		internal abstract void Startup();

		/// <summary>
		/// Sets the values the tween animates, moving from one position of a loop to another.
		/// </summary>
		/// <param name="from">The position it was at</param>
		/// <param name="to">The position it is at now</param>
		internal abstract void Apply(float from, float to);
		#endregion

		#region Private Methods
		/// <summary>
		/// The position in its loop of a time played, and the loop's index (the last loop's end when all are played).
		/// </summary>
		private float Position(float elapsed, out int loop)
		{
			float position;
			if(m_Duration <= 0f || (m_Loops >= 0 && elapsed >= FullDuration))
			{
				loop = m_Loops > 0 ? m_Loops - 1 : 0;
				position = m_Duration;
			}
			else
			{
				loop = (int)(elapsed / m_Duration);
				position = elapsed - loop * m_Duration;
			}
			return IsBackwards(loop) ? m_Duration - position : position;
		}

		/// <summary>
		/// Whether the loop plays backwards.
		/// </summary>
		private bool IsBackwards(int loop)
		{
			return m_LoopType == LoopType.Yoyo && loop % 2 == 1;
		}
		#endregion
	}
}
