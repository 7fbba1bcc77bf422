// Part of the stand-in for DOTween (DG.Tweening): controls a tween.
namespace DG.Tweening
{
	/// <summary>
	/// Controls a tween.
	/// </summary>
	public static class TweenExtensions
	{
		#region Public Methods
		/// <summary>
		/// Kills the tween (and the tweens a sequence holds): it plays no more. With complete, it is first put at its
		/// end, which sets its end values and calls onComplete.
		/// </summary>
		/// <param name="t">The tween</param>
		/// <param name="complete">Whether the tween is completed first</param>
		public static void Kill(this Tween t, bool complete = false)
		{
			if(!t.m_IsActive)
			{
				return;
			}
			if(complete && t.m_Loops >= 0)
			{
				t.Goto(t.FullDuration);
			}
			t.m_IsActive = false;
			DOTweenComponent.Remove(t);
			Sequence sequence = t as Sequence;
			if(sequence != null)
			{
				sequence.KillPlaced();
			}
		}

		/// <summary>
		/// Plays the tween (tweens play from their creation unless paused).
		/// </summary>
		/// <param name="t">The tween</param>
		/// <returns>The tween</returns>
		public static T Play<T>(this T t) where T : Tween
		{
			t.m_IsPlaying = true;
			return t;
		}

		/// <summary>
		/// Whether the tween is alive: neither killed nor completed.
		/// </summary>
		/// <param name="t">The tween</param>
		public static bool IsActive(this Tween t)
		{
			return t.m_IsActive;
		}
		#endregion
	}
}
