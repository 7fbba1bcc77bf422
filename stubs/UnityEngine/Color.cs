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

		/// <summary>Completely transparent. RGBA is (0, 0, 0, 0).</summary>
		public static Color clear { get { return new Color(0F, 0F, 0F, 0F); } }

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

		/// <summary>Linearly interpolates between colors <paramref name="a"/> and <paramref name="b"/> with no limit to <paramref name="t"/>.</summary>
		public static Color LerpUnclamped(Color a, Color b, float t)
		{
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

		/// <summary>Returns true if the colors are approximately equal (compared as Vector4).</summary>
		public static bool operator ==(Color lhs, Color rhs) { return (Vector4)lhs == (Vector4)rhs; }

		/// <summary>Returns true if the colors are not approximately equal.</summary>
		public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

		/// <summary>Converts a Color to a Vector4 (r, g, b, a).</summary>
		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

		/// <summary>Converts a Vector4 (x, y, z, w) to a Color.</summary>
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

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
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }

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
