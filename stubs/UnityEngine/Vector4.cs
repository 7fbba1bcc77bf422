// Part of the stand-in for the Unity engine: 4D vector.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Representation of four-dimensional vectors, with Unity's semantics.
	/// </summary>
	[Serializable]
	public struct Vector4 : IEquatable<Vector4>
	{
		#region Constants

		/// <summary>Tolerance used by equality and normalization.</summary>
		public const float kEpsilon = 0.00001F;

		#endregion

		#region Fields

		/// <summary>X component of the vector.</summary>
		public float x;

		/// <summary>Y component of the vector.</summary>
		public float y;

		/// <summary>Z component of the vector.</summary>
		public float z;

		/// <summary>W component of the vector.</summary>
		public float w;

		#endregion

		#region Static values

		private static readonly Vector4 m_Zero = new Vector4(0F, 0F, 0F, 0F);
		private static readonly Vector4 m_One = new Vector4(1F, 1F, 1F, 1F);

		/// <summary>Shorthand for Vector4(0, 0, 0, 0).</summary>
		public static Vector4 zero { get { return m_Zero; } }

		/// <summary>Shorthand for Vector4(1, 1, 1, 1).</summary>
		public static Vector4 one { get { return m_One; } }

		#endregion

		#region Construction

		/// <summary>Creates a new vector with given x, y, z, w components.</summary>
		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>Creates a new vector with given x, y, z components and sets w to zero.</summary>
		public Vector4(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = 0F;
		}

		/// <summary>Creates a new vector with given x, y components and sets z and w to zero.</summary>
		public Vector4(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0F;
			this.w = 0F;
		}

		/// <summary>Access the x, y, z, w components using [0], [1], [2], [3].</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					case 3: return w;
					default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					case 3: w = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
				}
			}
		}

		#endregion

		#region Magnitude

		/// <summary>Returns the length of this vector.</summary>
		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }

		/// <summary>Returns the squared length of this vector.</summary>
		public float sqrMagnitude { get { return Dot(this, this); } }

		/// <summary>Dot product of two vectors.</summary>
		public static float Dot(Vector4 a, Vector4 b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		#endregion

		#region Operators

		/// <summary>Adds two vectors.</summary>
		public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }

		/// <summary>Subtracts one vector from another.</summary>
		public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }

		/// <summary>Negates a vector.</summary>
		public static Vector4 operator -(Vector4 a) { return new Vector4(-a.x, -a.y, -a.z, -a.w); }

		/// <summary>Multiplies a vector by a number.</summary>
		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }

		/// <summary>Multiplies a vector by a number.</summary>
		public static Vector4 operator *(float d, Vector4 a) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }

		/// <summary>Divides a vector by a number.</summary>
		public static Vector4 operator /(Vector4 a, float d) { return new Vector4(a.x / d, a.y / d, a.z / d, a.w / d); }

		/// <summary>Returns true if the vectors are approximately equal (squared distance below kEpsilon squared).</summary>
		public static bool operator ==(Vector4 lhs, Vector4 rhs)
		{
			float diffX = lhs.x - rhs.x;
			float diffY = lhs.y - rhs.y;
			float diffZ = lhs.z - rhs.z;
			float diffW = lhs.w - rhs.w;
			float sqrmag = diffX * diffX + diffY * diffY + diffZ * diffZ + diffW * diffW;
			return sqrmag < kEpsilon * kEpsilon;
		}

		/// <summary>Returns true if the vectors are not approximately equal.</summary>
		public static bool operator !=(Vector4 lhs, Vector4 rhs) { return !(lhs == rhs); }

		/// <summary>Converts a Vector3 to a Vector4 with w = 0.</summary>
		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0.0F); }

		/// <summary>Converts a Vector4 to a Vector3, dropping w.</summary>
		public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }

		/// <summary>Converts a Vector2 to a Vector4 with z = w = 0.</summary>
		public static implicit operator Vector4(Vector2 v) { return new Vector4(v.x, v.y, 0.0F, 0.0F); }

		/// <summary>Converts a Vector4 to a Vector2, dropping z and w.</summary>
		public static implicit operator Vector2(Vector4 v) { return new Vector2(v.x, v.y); }

		#endregion

		#region Object overrides

		/// <summary>Returns true if the given object is a Vector4 with exactly the same components.</summary>
		public override bool Equals(object other)
		{
			if (!(other is Vector4))
				return false;
			return Equals((Vector4)other);
		}

		/// <summary>Returns true if the given vector has exactly the same components.</summary>
		public bool Equals(Vector4 other) { return x == other.x && y == other.y && z == other.z && w == other.w; }

		/// <summary>Hash code of the vector.</summary>
		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		/// <summary>Returns a formatted string like "(1.00, 2.00, 3.00, 4.00)".</summary>
		public override string ToString() { return ToString(null, null); }

		/// <summary>Returns a formatted string using the given numeric format for each component.</summary>
		public string ToString(string format) { return ToString(format, null); }

		/// <summary>Returns a formatted string using the given numeric format and format provider.</summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F2";
			return string.Format("({0}, {1}, {2}, {3})", MathFormat.Format(x, format, formatProvider), MathFormat.Format(y, format, formatProvider), MathFormat.Format(z, format, formatProvider), MathFormat.Format(w, format, formatProvider));
		}

		#endregion
	}
}
