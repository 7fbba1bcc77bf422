// Part of the stand-in for DOTween (DG.Tweening): sets up a tween before it starts, and places tweens in a sequence.
namespace DG.Tweening
{
	/// <summary>
	/// Sets up a tween, and places tweens in a sequence.
	/// </summary>
	public static class TweenSettingsExtensions
	{
		#region Public Methods
		/// <summary>
		/// Sets the ease of the tween (of the whole timeline, for a sequence).
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.m_Ease = ease;
			return t;
		}

		/// <summary>
		/// Sets the wait before the tween starts, in seconds.
		/// </summary>
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.m_Delay = delay;
			return t;
		}

		/// <summary>
		/// Sets the number of loops (-1 for endless), each starting again from the start.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			return t.SetLoops(loops, LoopType.Restart);
		}

		/// <summary>
		/// Sets the number of loops (-1 for endless) and how each plays.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.m_Loops = loops;
			t.m_LoopType = loopType;
			return t;
		}

		/// <summary>
		/// Sets what is called when the tween completes.
		/// </summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		/// <summary>
		/// Places the tween at the end of the sequence.
		/// </summary>
		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Insert(s.m_Duration, t);
			return s;
		}

		/// <summary>
		/// Places the tween beside the last tween placed in the sequence: both start together.
		/// </summary>
		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Insert(s.LastPlace, t);
			return s;
		}

		/// <summary>
		/// Adds a wait at the end of the sequence, in seconds.
		/// </summary>
		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.m_Duration += interval;
			return s;
		}
		#endregion
	}
}
