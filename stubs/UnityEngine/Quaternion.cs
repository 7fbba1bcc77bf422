// Part of the stand-in for the Unity engine: rotation quaternion.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Quaternions are used to represent rotations. Euler angles are in degrees and applied in Unity's
	/// Z, then X, then Y order, in a left-handed coordinate system.
	/// </summary>
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		#region Constants

		/// <summary>Tolerance of the dot-product based equality.</summary>
		public const float kEpsilon = 0.000001F;

		#endregion

		#region Fields

		/// <summary>X component of the quaternion.</summary>
		public float x;

		/// <summary>Y component of the quaternion.</summary>
		public float y;

		/// <summary>Z component of the quaternion.</summary>
		public float z;

		/// <summary>W component of the quaternion.</summary>
		public float w;

		private static readonly Quaternion m_Identity = new Quaternion(0F, 0F, 0F, 1F);

		#endregion

		#region Construction

		/// <summary>Constructs a new quaternion with given x, y, z, w components.</summary>
		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>The identity rotation.</summary>
		public static Quaternion identity { get { return m_Identity; } }

		/// <summary>Sets x, y, z and w components of an existing quaternion.</summary>
		public void Set(float newX, float newY, float newZ, float newW)
		{
			x = newX;
			y = newY;
			z = newZ;
			w = newW;
		}

		#endregion

		#region Euler angles

		/// <summary>
		/// Returns a rotation that rotates z degrees around the z axis, x degrees around the x axis,
		/// and y degrees around the y axis, applied in that order.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			float halfX = x * Mathf.Deg2Rad * 0.5F;
			float halfY = y * Mathf.Deg2Rad * 0.5F;
			float halfZ = z * Mathf.Deg2Rad * 0.5F;
			Quaternion qx = new Quaternion((float)Math.Sin(halfX), 0F, 0F, (float)Math.Cos(halfX));
			Quaternion qy = new Quaternion(0F, (float)Math.Sin(halfY), 0F, (float)Math.Cos(halfY));
			Quaternion qz = new Quaternion(0F, 0F, (float)Math.Sin(halfZ), (float)Math.Cos(halfZ));
			return qy * qx * qz;
		}

		/// <summary>
		/// Returns a rotation that rotates euler.z degrees around the z axis, euler.x degrees around the x axis,
		/// and euler.y degrees around the y axis, applied in that order.
		/// </summary>
		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		/// <summary>Returns or sets the euler angle representation of the rotation, each in [0, 360).</summary>
		public Vector3 eulerAngles
		{
			get { return ToEulerDegrees(Normalize(this)); }
			set { this = Euler(value); }
		}

		/// <summary>Converts a unit quaternion to ZXY euler angles in degrees, each in [0, 360).</summary>
		private static Vector3 ToEulerDegrees(Quaternion q)
		{
			// Rotation matrix elements of R = Ry * Rx * Rz.
			double qx = q.x;
			double qy = q.y;
			double qz = q.z;
			double qw = q.w;
			double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
			double m02 = 2.0 * (qx * qz + qw * qy);
			double m10 = 2.0 * (qx * qy + qw * qz);
			double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
			double m12 = 2.0 * (qy * qz - qw * qx);
			double m20 = 2.0 * (qx * qz - qw * qy);
			double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);

			double sinX = -m12;
			if (sinX > 1.0)
				sinX = 1.0;
			else if (sinX < -1.0)
				sinX = -1.0;

			double ex;
			double ey;
			double ez;
			if (Math.Abs(sinX) < 0.9999999)
			{
				ex = Math.Asin(sinX);
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			else
			{
				// Gimbal lock: z is folded into y.
				ex = sinX > 0 ? Math.PI * 0.5 : -Math.PI * 0.5;
				ey = Math.Atan2(-m20, m00);
				ez = 0.0;
			}

			return new Vector3(MakePositive(ex), MakePositive(ey), MakePositive(ez));
		}

		/// <summary>
		/// Converts radians to degrees wrapped into [0, 360), as Unity does: values within a tiny tolerance
		/// below 0 (or below 360) are left as tiny negative numbers rather than wrapped.
		/// </summary>
		private static float MakePositive(double radians)
		{
			const float negativeFlip = -0.0001F * Mathf.Rad2Deg;
			const float positiveFlip = 360.0F + negativeFlip;
			float degrees = (float)(radians * (180.0 / Math.PI));
			if (degrees < negativeFlip)
				degrees += 360.0F;
			else if (degrees > positiveFlip)
				degrees -= 360.0F;
			return degrees;
		}

		#endregion

		#region Static methods

		/// <summary>Returns the inverse of <paramref name="rotation"/>.</summary>
		public static Quaternion Inverse(Quaternion rotation)
		{
			float sqr = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
			if (sqr <= 0F)
				return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
			float inv = 1F / sqr;
			return new Quaternion(-rotation.x * inv, -rotation.y * inv, -rotation.z * inv, rotation.w * inv);
		}

		/// <summary>The dot product between two rotations.</summary>
		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		/// <summary>Converts <paramref name="q"/> to one with the same orientation but with a magnitude of 1.</summary>
		public static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon)
				return identity;
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		/// <summary>Returns this quaternion with a magnitude of 1.</summary>
		public Quaternion normalized { get { return Normalize(this); } }

		/// <summary>Creates a rotation which rotates <paramref name="angle"/> degrees around <paramref name="axis"/>.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude == 0F)
				return identity;
			float half = angle * Mathf.Deg2Rad * 0.5F;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		/// <summary>Creates a rotation which rotates from <paramref name="fromDirection"/> to <paramref name="toDirection"/> along the shortest arc.</summary>
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 from = fromDirection.normalized;
			Vector3 to = toDirection.normalized;
			if (from.sqrMagnitude == 0F || to.sqrMagnitude == 0F)
				return identity;

			float dot = Vector3.Dot(from, to);
			if (dot < -0.999999F)
			{
				// Opposite directions: rotate 180 degrees around any axis orthogonal to from.
				Vector3 axis = Vector3.Cross(Vector3.right, from);
				if (axis.sqrMagnitude < 1e-6F)
					axis = Vector3.Cross(Vector3.up, from);
				return AngleAxis(180F, axis);
			}

			Vector3 c = Vector3.Cross(from, to);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1F + dot));
		}

		/// <summary>Builds a unit quaternion from the 3x3 rotation matrix given row by row.</summary>
		internal static Quaternion FromRotationMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
		{
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0F)
			{
				float s = (float)Math.Sqrt(trace + 1F) * 2F;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25F * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1F + m00 - m11 - m22) * 2F;
				q = new Quaternion(0.25F * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1F + m11 - m00 - m22) * 2F;
				q = new Quaternion((m01 + m10) / s, 0.25F * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1F + m22 - m00 - m11) * 2F;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25F * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		#endregion

		#region Operators

		/// <summary>Combines rotations: applying the result equals applying <paramref name="rhs"/> then <paramref name="lhs"/>.</summary>
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		/// <summary>Rotates the point <paramref name="point"/> with <paramref name="rotation"/>.</summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2F;
			float y2 = rotation.y * 2F;
			float z2 = rotation.z * 2F;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;

			Vector3 res;
			res.x = (1F - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			res.y = (xy + wz) * point.x + (1F - (xx + zz)) * point.y + (yz - wx) * point.z;
			res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1F - (xx + yy)) * point.z;
			return res;
		}

		/// <summary>Returns true if the rotations are approximately equal (dot product above 1 - kEpsilon).</summary>
		public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 1.0f - kEpsilon; }

		/// <summary>Returns true if the rotations are not approximately equal.</summary>
		public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

		#endregion

		#region Object overrides

		/// <summary>Returns true if the given object is a Quaternion with exactly the same components.</summary>
		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
				return false;
			return Equals((Quaternion)other);
		}

		/// <summary>Returns true if the given quaternion has exactly the same components.</summary>
		public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }

		/// <summary>Hash code of the quaternion.</summary>
		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		/// <summary>Returns a formatted string like "(0.00000, 0.00000, 0.00000, 1.00000)".</summary>
		public override string ToString() { return ToString(null, null); }

		/// <summary>Returns a formatted string using the given numeric format for each component.</summary>
		public string ToString(string format) { return ToString(format, null); }

		/// <summary>Returns a formatted string using the given numeric format and format provider.</summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F5";
			return string.Format("({0}, {1}, {2}, {3})", MathFormat.Format(x, format, formatProvider), MathFormat.Format(y, format, formatProvider), MathFormat.Format(z, format, formatProvider), MathFormat.Format(w, format, formatProvider));
		}

		#endregion
	}
}
