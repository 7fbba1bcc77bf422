// Part of the stand-in for DOTween (DG.Tweening.Core.Easing): evaluates the ease curves, Robert Penner's equations.
using System;

namespace DG.Tweening.Core.Easing
{
	/// <summary>
	/// Evaluates the ease curves.
	/// </summary>
	public static class EaseManager
	{
		#region Constants
		private const float TWO_PI = (float)(Math.PI * 2d);
		private const float IN_OUT_BACK_SCALE = 1.525f;
		#endregion

		#region Public Methods
		/// <summary>
		/// The ease as a function of time, duration, overshoot or amplitude, and period.
		/// </summary>
		/// <param name="ease">The ease</param>
		public static EaseFunction ToEaseFunction(Ease ease)
		{
			return (time, duration, overshootOrAmplitude, period) => Evaluate(ease, null, time, duration, overshootOrAmplitude, period);
		}

		/// <summary>
		/// The eased progress (0 at the start, 1 at the end; back and elastic eases pass beyond) at the given time of
		/// the given duration.
		/// </summary>
		/// <param name="easeType">The ease</param>
		/// <param name="customEase">A custom ease used instead, or null</param>
		/// <param name="time">The time elapsed</param>
		/// <param name="duration">The whole duration</param>
		/// <param name="overshootOrAmplitude">How far back eases overshoot, or the amplitude of elastic eases</param>
		/// <param name="period">The period of elastic eases (0 for 0.3 of the duration)</param>
		public static float Evaluate(Ease easeType, EaseFunction customEase, float time, float duration, float overshootOrAmplitude, float period)
		{
			if(customEase != null)
			{
				return customEase(time, duration, overshootOrAmplitude, period);
			}
			if(duration <= 0f)
			{
				return 1f;
			}
			float t = time / duration;
			float s = overshootOrAmplitude;
			switch(easeType)
			{
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return -t * (t - 2f);
				case Ease.OutCubic:
					t -= 1f;
					return t * t * t + 1f;
				case Ease.InOutQuint:
					t *= 2f;
					if(t < 1f)
					{
						return 0.5f * t * t * t * t * t;
					}
					t -= 2f;
					return 0.5f * (t * t * t * t * t + 2f);
				case Ease.InExpo:
					return time <= 0f ? 0f : (float)Math.Pow(2d, 10d * (t - 1f));
				case Ease.OutExpo:
					return time >= duration ? 1f : 1f - (float)Math.Pow(2d, -10d * t);
				case Ease.InCirc:
					return -((float)Math.Sqrt(1f - t * t) - 1f);
				case Ease.InOutCirc:
					t *= 2f;
					if(t < 1f)
					{
						return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
					}
					t -= 2f;
					return 0.5f * ((float)Math.Sqrt(1f - t * t) + 1f);
				case Ease.OutElastic:
					return OutElastic(time, duration, overshootOrAmplitude, period);
				case Ease.InBack:
					return t * t * ((s + 1f) * t - s);
				case Ease.OutBack:
					t -= 1f;
					return t * t * ((s + 1f) * t + s) + 1f;
				case Ease.InOutBack:
					s *= IN_OUT_BACK_SCALE;
					t *= 2f;
					if(t < 1f)
					{
						return 0.5f * (t * t * ((s + 1f) * t - s));
					}
					t -= 2f;
					return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
				case Ease.InBounce:
					return 1f - OutBounce(1f - t);
				case Ease.OutBounce:
					return OutBounce(t);
				default:
					return t;
			}
		}
		#endregion

		#region Private Methods
		private static float OutElastic(float time, float duration, float amplitude, float period)
		{
			if(time <= 0f)
			{
				return 0f;
			}
			float t = time / duration;
			if(t >= 1f)
			{
				return 1f;
			}
			if(period == 0f)
			{
				period = duration * 0.3f;
			}
			float shift;
			if(amplitude < 1f)
			{
				amplitude = 1f;
				shift = period / 4f;
			}
			else
			{
				shift = period / TWO_PI * (float)Math.Asin(1f / amplitude);
			}
			return amplitude * (float)Math.Pow(2d, -10d * t) * (float)Math.Sin((t * duration - shift) * TWO_PI / period) + 1f;
		}

		private static float OutBounce(float t)
		{
			const float N = 7.5625f;
			const float D = 2.75f;
			if(t < 1f / D)
			{
				return N * t * t;
			}
			if(t < 2f / D)
			{
				t -= 1.5f / D;
				return N * t * t + 0.75f;
			}
			if(t < 2.5f / D)
			{
				t -= 2.25f / D;
				return N * t * t + 0.9375f;
			}
			t -= 2.625f / D;
			return N * t * t + 0.984375f;
		}
		#endregion
	}
}
