// Part of the stand-in for the Unity engine: float math helpers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A collection of common float math functions, computing as Unity's Mathf does.
	/// </summary>
	public static class Mathf
	{
		#region Constants

		/// <summary>The well-known 3.14159265358979... value.</summary>
		public const float PI = (float)Math.PI;

		/// <summary>Degrees-to-radians conversion constant.</summary>
		public const float Deg2Rad = PI * 2F / 360F;

		/// <summary>Radians-to-degrees conversion constant.</summary>
		public const float Rad2Deg = 1F / Deg2Rad;

		/// <summary>A tiny floating point value (the smallest positive denormal float, as on desktop Unity).</summary>
		public static readonly float Epsilon = float.Epsilon;

		/// <summary>A representation of negative infinity.</summary>
		public const float NegativeInfinity = float.NegativeInfinity;

		#endregion

		#region Trigonometry and powers

		/// <summary>Returns the sine of angle <paramref name="f"/> in radians.</summary>
		public static float Sin(float f) { return (float)Math.Sin(f); }

		/// <summary>Returns the cosine of angle <paramref name="f"/> in radians.</summary>
		public static float Cos(float f) { return (float)Math.Cos(f); }

		/// <summary>Returns the arc-sine of <paramref name="f"/>, in radians.</summary>
		public static float Asin(float f) { return (float)Math.Asin(f); }

		/// <summary>Returns the square root of <paramref name="f"/>.</summary>
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		/// <summary>Returns <paramref name="f"/> raised to power <paramref name="p"/>.</summary>
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

		#endregion

		#region Abs, Min, Max, Sign

		/// <summary>Returns the absolute value of <paramref name="f"/>.</summary>
		public static float Abs(float f) { return Math.Abs(f); }

		/// <summary>Returns the absolute value of <paramref name="value"/>.</summary>
		public static int Abs(int value) { return Math.Abs(value); }

		/// <summary>Returns the smallest of two values.</summary>
		public static float Min(float a, float b) { return a < b ? a : b; }

		/// <summary>Returns the smallest of two or more values.</summary>
		public static float Min(params float[] values)
		{
			int len = values.Length;
			if (len == 0)
				return 0;
			float m = values[0];
			for (int i = 1; i < len; i++)
			{
				if (values[i] < m)
					m = values[i];
			}
			return m;
		}

		/// <summary>Returns the smallest of two values.</summary>
		public static int Min(int a, int b) { return a < b ? a : b; }

		/// <summary>Returns the smallest of two or more values.</summary>
		public static int Min(params int[] values)
		{
			int len = values.Length;
			if (len == 0)
				return 0;
			int m = values[0];
			for (int i = 1; i < len; i++)
			{
				if (values[i] < m)
					m = values[i];
			}
			return m;
		}

		/// <summary>Returns the largest of two values.</summary>
		public static float Max(float a, float b) { return a > b ? a : b; }

		/// <summary>Returns the largest of two or more values.</summary>
		public static float Max(params float[] values)
		{
			int len = values.Length;
			if (len == 0)
				return 0;
			float m = values[0];
			for (int i = 1; i < len; i++)
			{
				if (values[i] > m)
					m = values[i];
			}
			return m;
		}

		/// <summary>Returns the largest of two values.</summary>
		public static int Max(int a, int b) { return a > b ? a : b; }

		/// <summary>Returns the largest of two or more values.</summary>
		public static int Max(params int[] values)
		{
			int len = values.Length;
			if (len == 0)
				return 0;
			int m = values[0];
			for (int i = 1; i < len; i++)
			{
				if (values[i] > m)
					m = values[i];
			}
			return m;
		}

		/// <summary>Returns 1 when <paramref name="f"/> is positive or zero, -1 when negative.</summary>
		public static float Sign(float f) { return f >= 0F ? 1F : -1F; }

		#endregion

		#region Rounding

		/// <summary>Returns the largest integer smaller than or equal to <paramref name="f"/>.</summary>
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }

		/// <summary>Returns the smallest integer greater than or equal to <paramref name="f"/>.</summary>
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		/// <summary>Returns <paramref name="f"/> rounded to the nearest integer (halves round to even, as in Unity).</summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		#endregion

		#region Clamping and interpolation

		/// <summary>Clamps <paramref name="value"/> between <paramref name="min"/> and <paramref name="max"/>.</summary>
		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		/// <summary>Clamps <paramref name="value"/> between <paramref name="min"/> and <paramref name="max"/>.</summary>
		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		/// <summary>Clamps <paramref name="value"/> between 0 and 1.</summary>
		public static float Clamp01(float value)
		{
			if (value < 0F)
				return 0F;
			if (value > 1F)
				return 1F;
			return value;
		}

		/// <summary>Linearly interpolates between <paramref name="a"/> and <paramref name="b"/>; <paramref name="t"/> is clamped to [0, 1].</summary>
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		#endregion

		#region Comparison

		/// <summary>Compares two floats and returns true if they are similar (relative tolerance 1e-6, absolute floor 8 * Epsilon).</summary>
		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(0.000001f * Max(Abs(a), Abs(b)), Epsilon * 8);
		}

		#endregion
	}
}
