// Part of the stand-in for the Unity engine: 2D vector.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Representation of 2D vectors and points, with Unity's semantics (approximate equality, clamped Lerp).
	/// </summary>
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		#region Constants

		/// <summary>Tolerance used by equality and normalization.</summary>
		public const float kEpsilon = 0.00001F;

		/// <summary>Tolerance below which a squared length product counts as zero.</summary>
		public const float kEpsilonNormalSqrt = 1e-15f;

		#endregion

		#region Fields

		/// <summary>X component of the vector.</summary>
		public float x;

		/// <summary>Y component of the vector.</summary>
		public float y;

		#endregion

		#region Static values

		private static readonly Vector2 m_Zero = new Vector2(0F, 0F);
		private static readonly Vector2 m_One = new Vector2(1F, 1F);
		private static readonly Vector2 m_Up = new Vector2(0F, 1F);
		private static readonly Vector2 m_Down = new Vector2(0F, -1F);
		private static readonly Vector2 m_Right = new Vector2(1F, 0F);

		/// <summary>Shorthand for Vector2(0, 0).</summary>
		public static Vector2 zero { get { return m_Zero; } }

		/// <summary>Shorthand for Vector2(1, 1).</summary>
		public static Vector2 one { get { return m_One; } }

		/// <summary>Shorthand for Vector2(0, 1).</summary>
		public static Vector2 up { get { return m_Up; } }

		/// <summary>Shorthand for Vector2(0, -1).</summary>
		public static Vector2 down { get { return m_Down; } }

		/// <summary>Shorthand for Vector2(1, 0).</summary>
		public static Vector2 right { get { return m_Right; } }

		#endregion

		#region Construction

		/// <summary>Constructs a new vector with given x, y components.</summary>
		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>Sets x and y components of an existing vector.</summary>
		public void Set(float newX, float newY)
		{
			x = newX;
			y = newY;
		}

		/// <summary>Access the x or y component using [0] or [1].</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					default: throw new IndexOutOfRangeException("Invalid Vector2 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector2 index!");
				}
			}
		}

		#endregion

		#region Magnitude

		/// <summary>Returns the length of this vector.</summary>
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		/// <summary>Returns the squared length of this vector.</summary>
		public float sqrMagnitude { get { return x * x + y * y; } }

		/// <summary>Returns this vector with a magnitude of 1 (or zero when too small to normalize).</summary>
		public Vector2 normalized
		{
			get
			{
				Vector2 v = new Vector2(x, y);
				v.Normalize();
				return v;
			}
		}

		/// <summary>Makes this vector have a magnitude of 1 (or zero when too small to normalize).</summary>
		public void Normalize()
		{
			float mag = magnitude;
			if (mag > kEpsilon)
				this = this / mag;
			else
				this = zero;
		}

		#endregion

		#region Static methods

		/// <summary>Returns the distance between <paramref name="a"/> and <paramref name="b"/>.</summary>
		public static float Distance(Vector2 a, Vector2 b)
		{
			float diffX = a.x - b.x;
			float diffY = a.y - b.y;
			return (float)Math.Sqrt(diffX * diffX + diffY * diffY);
		}

		/// <summary>Dot product of two vectors.</summary>
		public static float Dot(Vector2 lhs, Vector2 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y; }

		/// <summary>Returns the unsigned angle in degrees between <paramref name="from"/> and <paramref name="to"/>.</summary>
		public static float Angle(Vector2 from, Vector2 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < kEpsilonNormalSqrt)
				return 0F;

			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1F, 1F);
			return (float)Math.Acos(dot) * Mathf.Rad2Deg;
		}

		/// <summary>Returns the signed angle in degrees between <paramref name="from"/> and <paramref name="to"/> (counter-clockwise positive).</summary>
		public static float SignedAngle(Vector2 from, Vector2 to)
		{
			float unsignedAngle = Angle(from, to);
			float sign = Mathf.Sign(from.x * to.y - from.y * to.x);
			return unsignedAngle * sign;
		}

		#endregion

		#region Operators

		/// <summary>Adds two vectors.</summary>
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

		/// <summary>Subtracts one vector from another.</summary>
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

		/// <summary>Multiplies two vectors component-wise.</summary>
		public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }

		/// <summary>Divides two vectors component-wise.</summary>
		public static Vector2 operator /(Vector2 a, Vector2 b) { return new Vector2(a.x / b.x, a.y / b.y); }

		/// <summary>Negates a vector.</summary>
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }

		/// <summary>Multiplies a vector by a number.</summary>
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

		/// <summary>Multiplies a vector by a number.</summary>
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }

		/// <summary>Divides a vector by a number.</summary>
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

		/// <summary>Returns true if the vectors are approximately equal (squared distance below kEpsilon squared).</summary>
		public static bool operator ==(Vector2 lhs, Vector2 rhs)
		{
			float diffX = lhs.x - rhs.x;
			float diffY = lhs.y - rhs.y;
			return (diffX * diffX + diffY * diffY) < kEpsilon * kEpsilon;
		}

		/// <summary>Returns true if the vectors are not approximately equal.</summary>
		public static bool operator !=(Vector2 lhs, Vector2 rhs) { return !(lhs == rhs); }

		/// <summary>Converts a Vector3 to a Vector2, dropping z.</summary>
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		/// <summary>Converts a Vector2 to a Vector3 with z = 0.</summary>
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

		#endregion

		#region Object overrides

		/// <summary>Returns true if the given object is a Vector2 with exactly the same components.</summary>
		public override bool Equals(object other)
		{
			if (!(other is Vector2))
				return false;
			return Equals((Vector2)other);
		}

		/// <summary>Returns true if the given vector has exactly the same components.</summary>
		public bool Equals(Vector2 other) { return x == other.x && y == other.y; }

		/// <summary>Hash code of the vector.</summary>
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }

		/// <summary>Returns a formatted string like "(1.00, 2.00)".</summary>
		public override string ToString() { return ToString(null, null); }

		/// <summary>Returns a formatted string using the given numeric format for each component.</summary>
		public string ToString(string format) { return ToString(format, null); }

		/// <summary>Returns a formatted string using the given numeric format and format provider.</summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F2";
			return string.Format("({0}, {1})", MathFormat.Format(x, format, formatProvider), MathFormat.Format(y, format, formatProvider));
		}

		#endregion
	}
}
