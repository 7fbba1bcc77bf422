// Part of the stand-in for the Unity engine: RGBA 32-bit color.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Representation of RGBA colors in 32 bit format, each component in the 0 to 255 range.
	/// </summary>
	[Serializable]
	public struct Color32
	{
		#region Fields

		/// <summary>Red component of the color.</summary>
		public byte r;

		/// <summary>Green component of the color.</summary>
		public byte g;

		/// <summary>Blue component of the color.</summary>
		public byte b;

		/// <summary>Alpha component of the color.</summary>
		public byte a;

		#endregion

		#region Construction

		/// <summary>Constructs a new Color32 with given r, g, b, a components.</summary>
		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		#endregion

		#region Conversions

		/// <summary>Converts a Color to a Color32, clamping each component to [0, 1] and rounding to the nearest byte.</summary>
		public static implicit operator Color32(Color c)
		{
			return new Color32(
				(byte)Mathf.Round(Mathf.Clamp01(c.r) * 255f),
				(byte)Mathf.Round(Mathf.Clamp01(c.g) * 255f),
				(byte)Mathf.Round(Mathf.Clamp01(c.b) * 255f),
				(byte)Mathf.Round(Mathf.Clamp01(c.a) * 255f));
		}

		/// <summary>Converts a Color32 to a Color, dividing each component by 255.</summary>
		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		#endregion

		#region Interpolation

		/// <summary>Linearly interpolates between colors <paramref name="a"/> and <paramref name="b"/>; <paramref name="t"/> is clamped to [0, 1].</summary>
		public static Color32 Lerp(Color32 a, Color32 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color32(
				(byte)(a.r + (b.r - a.r) * t),
				(byte)(a.g + (b.g - a.g) * t),
				(byte)(a.b + (b.b - a.b) * t),
				(byte)(a.a + (b.a - a.a) * t));
		}

		#endregion

		#region Object overrides

		/// <summary>Returns a formatted string like "RGBA(255, 255, 255, 255)".</summary>
		public override string ToString()
		{
			return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
		}

		#endregion
	}
}
