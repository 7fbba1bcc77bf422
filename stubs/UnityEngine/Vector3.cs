// Part of the stand-in for the Unity engine: 3D vector.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Representation of 3D vectors and points (left-handed, y up, z forward), with Unity's semantics.
	/// </summary>
	[Serializable]
	public struct Vector3 : IEquatable<Vector3>
	{
		#region Constants

		/// <summary>Tolerance used by equality and normalization.</summary>
		public const float kEpsilon = 0.00001F;

		/// <summary>Tolerance below which a squared length product counts as zero.</summary>
		public const float kEpsilonNormalSqrt = 1e-15F;

		#endregion

		#region Fields

		/// <summary>X component of the vector.</summary>
		public float x;

		/// <summary>Y component of the vector.</summary>
		public float y;

		/// <summary>Z component of the vector.</summary>
		public float z;

		#endregion

		#region Static values

		private static readonly Vector3 m_Zero = new Vector3(0F, 0F, 0F);
		private static readonly Vector3 m_One = new Vector3(1F, 1F, 1F);
		private static readonly Vector3 m_Up = new Vector3(0F, 1F, 0F);
		private static readonly Vector3 m_Down = new Vector3(0F, -1F, 0F);
		private static readonly Vector3 m_Right = new Vector3(1F, 0F, 0F);
		private static readonly Vector3 m_Forward = new Vector3(0F, 0F, 1F);
		private static readonly Vector3 m_Back = new Vector3(0F, 0F, -1F);

		/// <summary>Shorthand for Vector3(0, 0, 0).</summary>
		public static Vector3 zero { get { return m_Zero; } }

		/// <summary>Shorthand for Vector3(1, 1, 1).</summary>
		public static Vector3 one { get { return m_One; } }

		/// <summary>Shorthand for Vector3(0, 1, 0).</summary>
		public static Vector3 up { get { return m_Up; } }

		/// <summary>Shorthand for Vector3(0, -1, 0).</summary>
		public static Vector3 down { get { return m_Down; } }

		/// <summary>Shorthand for Vector3(1, 0, 0).</summary>
		public static Vector3 right { get { return m_Right; } }

		/// <summary>Shorthand for Vector3(0, 0, 1).</summary>
		public static Vector3 forward { get { return m_Forward; } }

		/// <summary>Shorthand for Vector3(0, 0, -1).</summary>
		public static Vector3 back { get { return m_Back; } }

		#endregion

		#region Construction

		/// <summary>Creates a new vector with given x, y, z components.</summary>
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>Creates a new vector with given x, y components and sets z to zero.</summary>
		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0F;
		}

		/// <summary>Sets x, y and z components of an existing vector.</summary>
		public void Set(float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		/// <summary>Access the x, y, z components using [0], [1], [2].</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		#endregion

		#region Magnitude

		/// <summary>Returns the length of this vector.</summary>
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		/// <summary>Returns the squared length of this vector.</summary>
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		/// <summary>Returns this vector with a magnitude of 1 (or zero when too small to normalize).</summary>
		public Vector3 normalized { get { return Normalize(this); } }

		/// <summary>Makes this vector have a magnitude of 1 (or zero when too small to normalize).</summary>
		public void Normalize()
		{
			this = Normalize(this);
		}

		/// <summary>Returns <paramref name="value"/> with a magnitude of 1 (or zero when too small to normalize).</summary>
		public static Vector3 Normalize(Vector3 value)
		{
			float mag = value.magnitude;
			if (mag > kEpsilon)
				return value / mag;
			return zero;
		}

		#endregion

		#region Static methods

		/// <summary>Linearly interpolates between two points; <paramref name="t"/> is clamped to [0, 1].</summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		/// <summary>Multiplies two vectors component-wise.</summary>
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		/// <summary>Multiplies every component of this vector by the same component of <paramref name="scale"/>.</summary>
		public void Scale(Vector3 scale)
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		/// <summary>Returns the distance between <paramref name="a"/> and <paramref name="b"/>.</summary>
		public static float Distance(Vector3 a, Vector3 b)
		{
			float diffX = a.x - b.x;
			float diffY = a.y - b.y;
			float diffZ = a.z - b.z;
			return (float)Math.Sqrt(diffX * diffX + diffY * diffY + diffZ * diffZ);
		}

		/// <summary>Dot product of two vectors.</summary>
		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }

		/// <summary>Cross product of two vectors.</summary>
		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(
				lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.x * rhs.y - lhs.y * rhs.x);
		}

		/// <summary>Returns a vector made from the smallest components of two vectors.</summary>
		public static Vector3 Min(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(Mathf.Min(lhs.x, rhs.x), Mathf.Min(lhs.y, rhs.y), Mathf.Min(lhs.z, rhs.z));
		}

		/// <summary>Returns a vector made from the largest components of two vectors.</summary>
		public static Vector3 Max(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(Mathf.Max(lhs.x, rhs.x), Mathf.Max(lhs.y, rhs.y), Mathf.Max(lhs.z, rhs.z));
		}

		#endregion

		#region Operators

		/// <summary>Adds two vectors.</summary>
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		/// <summary>Subtracts one vector from another.</summary>
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		/// <summary>Negates a vector.</summary>
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }

		/// <summary>Multiplies a vector by a number.</summary>
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>Multiplies a vector by a number.</summary>
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>Divides a vector by a number.</summary>
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		/// <summary>Returns true if the vectors are approximately equal (squared distance below kEpsilon squared).</summary>
		public static bool operator ==(Vector3 lhs, Vector3 rhs)
		{
			float diffX = lhs.x - rhs.x;
			float diffY = lhs.y - rhs.y;
			float diffZ = lhs.z - rhs.z;
			float sqrmag = diffX * diffX + diffY * diffY + diffZ * diffZ;
			return sqrmag < kEpsilon * kEpsilon;
		}

		/// <summary>Returns true if the vectors are not approximately equal.</summary>
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		#endregion

		#region Object overrides

		/// <summary>Returns true if the given object is a Vector3 with exactly the same components.</summary>
		public override bool Equals(object other)
		{
			if (!(other is Vector3))
				return false;
			return Equals((Vector3)other);
		}

		/// <summary>Returns true if the given vector has exactly the same components.</summary>
		public bool Equals(Vector3 other) { return x == other.x && y == other.y && z == other.z; }

		/// <summary>Hash code of the vector.</summary>
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		/// <summary>Returns a formatted string like "(1.00, 2.00, 3.00)".</summary>
		public override string ToString() { return ToString(null, null); }

		/// <summary>Returns a formatted string using the given numeric format for each component.</summary>
		public string ToString(string format) { return ToString(format, null); }

		/// <summary>Returns a formatted string using the given numeric format and format provider.</summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F2";
			return string.Format("({0}, {1}, {2})", MathFormat.Format(x, format, formatProvider), MathFormat.Format(y, format, formatProvider), MathFormat.Format(z, format, formatProvider));
		}

		#endregion
	}
}
