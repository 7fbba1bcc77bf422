// Part of the stand-in for the Unity engine: RGBA float color.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Representation of RGBA colors, each component in the 0 to 1 range.
	/// </summary>
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		#region Fields

		/// <summary>Red component of the color.</summary>
		public float r;

		/// <summary>Green component of the color.</summary>
		public float g;

		/// <summary>Blue component of the color.</summary>
		public float b;

		/// <summary>Alpha component of the color (0 is transparent, 1 is opaque).</summary>
		public float a;

		#endregion

		#region Construction

		/// <summary>Constructs a new Color with given r, g, b, a components.</summary>
		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>Constructs a new Color with given r, g, b components and sets a to 1.</summary>
		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1.0F;
		}

		#endregion

		#region Static colors

		/// <summary>Solid white. RGBA is (1, 1, 1, 1).</summary>
		public static Color white { get { return new Color(1F, 1F, 1F, 1F); } }

		/// <summary>Solid black. RGBA is (0, 0, 0, 1).</summary>
		public static Color black { get { return new Color(0F, 0F, 0F, 1F); } }

		/// <summary>Solid red. RGBA is (1, 0, 0, 1).</summary>
		public static Color red { get { return new Color(1F, 0F, 0F, 1F); } }

		/// <summary>Solid green. RGBA is (0, 1, 0, 1).</summary>
		public static Color green { get { return new Color(0F, 1F, 0F, 1F); } }

		/// <summary>Solid blue. RGBA is (0, 0, 1, 1).</summary>
		public static Color blue { get { return new Color(0F, 0F, 1F, 1F); } }

		#endregion

		#region Interpolation

		/// <summary>Linearly interpolates between colors <paramref name="a"/> and <paramref name="b"/>; <paramref name="t"/> is clamped to [0, 1].</summary>
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(
				a.r + (b.r - a.r) * t,
				a.g + (b.g - a.g) * t,
				a.b + (b.b - a.b) * t,
				a.a + (b.a - a.a) * t);
		}

		#endregion

		#region Operators

		/// <summary>Adds two colors component-wise.</summary>
		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }

		/// <summary>Subtracts color <paramref name="b"/> from color <paramref name="a"/> component-wise.</summary>
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }

		/// <summary>Multiplies two colors component-wise.</summary>
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }

		/// <summary>Multiplies every component of a color by a number.</summary>
		public static Color operator *(Color a, float b) { return new Color(a.r * b, a.g * b, a.b * b, a.a * b); }

		/// <summary>Multiplies every component of a color by a number.</summary>
		public static Color operator *(float b, Color a) { return new Color(a.r * b, a.g * b, a.b * b, a.a * b); }

		/// <summary>Divides every component of a color by a number.</summary>
		public static Color operator /(Color a, float b) { return new Color(a.r / b, a.g / b, a.b / b, a.a / b); }

		/// <summary>Returns true if the colors are approximately equal (their squared distance is below 1e-10).</summary>
		public static bool operator ==(Color lhs, Color rhs)
		{
			Color d = lhs - rhs;
			return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 9.99999944E-11F;
		}

		/// <summary>Returns true if the colors are not approximately equal.</summary>
		public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

		#endregion

		#region Object overrides

		/// <summary>Returns true if the given object is a Color with exactly the same components.</summary>
		public override bool Equals(object other)
		{
			if (!(other is Color))
				return false;
			return Equals((Color)other);
		}

		/// <summary>Returns true if the given color has exactly the same components.</summary>
		public bool Equals(Color other) { return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a); }

		/// <summary>Hash code of the color.</summary>
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }

		/// <summary>Returns a formatted string like "RGBA(1.000, 1.000, 1.000, 1.000)".</summary>
		public override string ToString() { return ToString(null, null); }

		/// <summary>Returns a formatted string using the given numeric format for each component.</summary>
		public string ToString(string format) { return ToString(format, null); }

		/// <summary>Returns a formatted string using the given numeric format and format provider.</summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F3";
			return string.Format("RGBA({0}, {1}, {2}, {3})", MathFormat.Format(r, format, formatProvider), MathFormat.Format(g, format, formatProvider), MathFormat.Format(b, format, formatProvider), MathFormat.Format(a, format, formatProvider));
		}

		#endregion
	}
}
