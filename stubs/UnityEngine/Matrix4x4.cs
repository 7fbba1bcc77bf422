// Part of the stand-in for the Unity engine: 4x4 transformation matrix.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A standard 4x4 transformation matrix, used with column vectors (M * v), as Unity's Matrix4x4.
	/// Field mRC is the element at row R, column C.
	/// </summary>
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		#region Fields

		/// <summary>Element at row 0, column 0.</summary>
		public float m00;
		/// <summary>Element at row 1, column 0.</summary>
		public float m10;
		/// <summary>Element at row 2, column 0.</summary>
		public float m20;
		/// <summary>Element at row 3, column 0.</summary>
		public float m30;

		/// <summary>Element at row 0, column 1.</summary>
		public float m01;
		/// <summary>Element at row 1, column 1.</summary>
		public float m11;
		/// <summary>Element at row 2, column 1.</summary>
		public float m21;
		/// <summary>Element at row 3, column 1.</summary>
		public float m31;

		/// <summary>Element at row 0, column 2.</summary>
		public float m02;
		/// <summary>Element at row 1, column 2.</summary>
		public float m12;
		/// <summary>Element at row 2, column 2.</summary>
		public float m22;
		/// <summary>Element at row 3, column 2.</summary>
		public float m32;

		/// <summary>Element at row 0, column 3.</summary>
		public float m03;
		/// <summary>Element at row 1, column 3.</summary>
		public float m13;
		/// <summary>Element at row 2, column 3.</summary>
		public float m23;
		/// <summary>Element at row 3, column 3.</summary>
		public float m33;

		private static readonly Matrix4x4 m_Zero = new Matrix4x4(
			new Vector4(0, 0, 0, 0), new Vector4(0, 0, 0, 0), new Vector4(0, 0, 0, 0), new Vector4(0, 0, 0, 0));

		private static readonly Matrix4x4 m_Identity = new Matrix4x4(
			new Vector4(1, 0, 0, 0), new Vector4(0, 1, 0, 0), new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 1));

		#endregion

		#region Construction

		/// <summary>Creates a matrix from its four columns.</summary>
		public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
		{
			m00 = column0.x; m01 = column1.x; m02 = column2.x; m03 = column3.x;
			m10 = column0.y; m11 = column1.y; m12 = column2.y; m13 = column3.y;
			m20 = column0.z; m21 = column1.z; m22 = column2.z; m23 = column3.z;
			m30 = column0.w; m31 = column1.w; m32 = column2.w; m33 = column3.w;
		}

		/// <summary>Returns a matrix with all elements set to zero.</summary>
		public static Matrix4x4 zero { get { return m_Zero; } }

		/// <summary>Returns the identity matrix.</summary>
		public static Matrix4x4 identity { get { return m_Identity; } }

		/// <summary>Creates a translation, rotation and scaling matrix (scale applied first, then rotation, then translation).</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x2 = q.x * 2F;
			float y2 = q.y * 2F;
			float z2 = q.z * 2F;
			float xx = q.x * x2;
			float yy = q.y * y2;
			float zz = q.z * z2;
			float xy = q.x * y2;
			float xz = q.x * z2;
			float yz = q.y * z2;
			float wx = q.w * x2;
			float wy = q.w * y2;
			float wz = q.w * z2;

			Matrix4x4 m;
			m.m00 = (1F - (yy + zz)) * s.x;
			m.m10 = (xy + wz) * s.x;
			m.m20 = (xz - wy) * s.x;
			m.m30 = 0F;

			m.m01 = (xy - wz) * s.y;
			m.m11 = (1F - (xx + zz)) * s.y;
			m.m21 = (yz + wx) * s.y;
			m.m31 = 0F;

			m.m02 = (xz + wy) * s.z;
			m.m12 = (yz - wx) * s.z;
			m.m22 = (1F - (xx + yy)) * s.z;
			m.m32 = 0F;

			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1F;
			return m;
		}

		#endregion

		#region Element access

		/// <summary>Access element at [row, column].</summary>
		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		/// <summary>Access element at sequential index (0..15, column-major).</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		/// <summary>Gets a column of the matrix.</summary>
		public Vector4 GetColumn(int index)
		{
			switch (index)
			{
				case 0: return new Vector4(m00, m10, m20, m30);
				case 1: return new Vector4(m01, m11, m21, m31);
				case 2: return new Vector4(m02, m12, m22, m32);
				case 3: return new Vector4(m03, m13, m23, m33);
				default: throw new IndexOutOfRangeException("Invalid column index!");
			}
		}

		/// <summary>Returns a row of the matrix.</summary>
		public Vector4 GetRow(int index)
		{
			switch (index)
			{
				case 0: return new Vector4(m00, m01, m02, m03);
				case 1: return new Vector4(m10, m11, m12, m13);
				case 2: return new Vector4(m20, m21, m22, m23);
				case 3: return new Vector4(m30, m31, m32, m33);
				default: throw new IndexOutOfRangeException("Invalid row index!");
			}
		}

		/// <summary>Sets a column of the matrix.</summary>
		public void SetColumn(int index, Vector4 column)
		{
			this[0, index] = column.x;
			this[1, index] = column.y;
			this[2, index] = column.z;
			this[3, index] = column.w;
		}

		/// <summary>Sets a row of the matrix.</summary>
		public void SetRow(int index, Vector4 row)
		{
			this[index, 0] = row.x;
			this[index, 1] = row.y;
			this[index, 2] = row.z;
			this[index, 3] = row.w;
		}

		#endregion

		#region Derived matrices

		/// <summary>Returns the transpose of this matrix.</summary>
		public Matrix4x4 transpose
		{
			get
			{
				Matrix4x4 t;
				t.m00 = m00; t.m01 = m10; t.m02 = m20; t.m03 = m30;
				t.m10 = m01; t.m11 = m11; t.m12 = m21; t.m13 = m31;
				t.m20 = m02; t.m21 = m12; t.m22 = m22; t.m23 = m32;
				t.m30 = m03; t.m31 = m13; t.m32 = m23; t.m33 = m33;
				return t;
			}
		}

		/// <summary>The determinant of the matrix.</summary>
		public float determinant
		{
			get
			{
				double[] a = ToArray();
				double s0 = a[0] * a[5] - a[4] * a[1];
				double s1 = a[0] * a[6] - a[4] * a[2];
				double s2 = a[0] * a[7] - a[4] * a[3];
				double s3 = a[1] * a[6] - a[5] * a[2];
				double s4 = a[1] * a[7] - a[5] * a[3];
				double s5 = a[2] * a[7] - a[6] * a[3];
				double c5 = a[10] * a[15] - a[14] * a[11];
				double c4 = a[9] * a[15] - a[13] * a[11];
				double c3 = a[9] * a[14] - a[13] * a[10];
				double c2 = a[8] * a[15] - a[12] * a[11];
				double c1 = a[8] * a[14] - a[12] * a[10];
				double c0 = a[8] * a[13] - a[12] * a[9];
				return (float)(s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0);
			}
		}

		/// <summary>The inverse of this matrix (the zero matrix if it is not invertible, as Unity).</summary>
		public Matrix4x4 inverse
		{
			get
			{
				// Row-major working copy: a[r * 4 + c].
				double[] a = ToArray();
				double s0 = a[0] * a[5] - a[4] * a[1];
				double s1 = a[0] * a[6] - a[4] * a[2];
				double s2 = a[0] * a[7] - a[4] * a[3];
				double s3 = a[1] * a[6] - a[5] * a[2];
				double s4 = a[1] * a[7] - a[5] * a[3];
				double s5 = a[2] * a[7] - a[6] * a[3];
				double c5 = a[10] * a[15] - a[14] * a[11];
				double c4 = a[9] * a[15] - a[13] * a[11];
				double c3 = a[9] * a[14] - a[13] * a[10];
				double c2 = a[8] * a[15] - a[12] * a[11];
				double c1 = a[8] * a[14] - a[12] * a[10];
				double c0 = a[8] * a[13] - a[12] * a[9];

				double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0.0 || double.IsNaN(det) || double.IsInfinity(det))
					return zero;
				double invdet = 1.0 / det;

				double[] b = new double[16];
				b[0] = (a[5] * c5 - a[6] * c4 + a[7] * c3) * invdet;
				b[1] = (-a[1] * c5 + a[2] * c4 - a[3] * c3) * invdet;
				b[2] = (a[13] * s5 - a[14] * s4 + a[15] * s3) * invdet;
				b[3] = (-a[9] * s5 + a[10] * s4 - a[11] * s3) * invdet;

				b[4] = (-a[4] * c5 + a[6] * c2 - a[7] * c1) * invdet;
				b[5] = (a[0] * c5 - a[2] * c2 + a[3] * c1) * invdet;
				b[6] = (-a[12] * s5 + a[14] * s2 - a[15] * s1) * invdet;
				b[7] = (a[8] * s5 - a[10] * s2 + a[11] * s1) * invdet;

				b[8] = (a[4] * c4 - a[5] * c2 + a[7] * c0) * invdet;
				b[9] = (-a[0] * c4 + a[1] * c2 - a[3] * c0) * invdet;
				b[10] = (a[12] * s4 - a[13] * s2 + a[15] * s0) * invdet;
				b[11] = (-a[8] * s4 + a[9] * s2 - a[11] * s0) * invdet;

				b[12] = (-a[4] * c3 + a[5] * c1 - a[6] * c0) * invdet;
				b[13] = (a[0] * c3 - a[1] * c1 + a[2] * c0) * invdet;
				b[14] = (-a[12] * s3 + a[13] * s1 - a[14] * s0) * invdet;
				b[15] = (a[8] * s3 - a[9] * s1 + a[10] * s0) * invdet;

				return FromArray(b);
			}
		}

		/// <summary>Copies the elements into a row-major double array.</summary>
		private double[] ToArray()
		{
			return new double[]
			{
				m00, m01, m02, m03,
				m10, m11, m12, m13,
				m20, m21, m22, m23,
				m30, m31, m32, m33,
			};
		}

		/// <summary>Builds a matrix from a row-major double array.</summary>
		private static Matrix4x4 FromArray(double[] b)
		{
			Matrix4x4 m;
			m.m00 = (float)b[0]; m.m01 = (float)b[1]; m.m02 = (float)b[2]; m.m03 = (float)b[3];
			m.m10 = (float)b[4]; m.m11 = (float)b[5]; m.m12 = (float)b[6]; m.m13 = (float)b[7];
			m.m20 = (float)b[8]; m.m21 = (float)b[9]; m.m22 = (float)b[10]; m.m23 = (float)b[11];
			m.m30 = (float)b[12]; m.m31 = (float)b[13]; m.m32 = (float)b[14]; m.m33 = (float)b[15];
			return m;
		}

		#endregion

		#region Transforming points and vectors

		/// <summary>Transforms a position by this matrix, with perspective divide.</summary>
		public Vector3 MultiplyPoint(Vector3 point)
		{
			Vector3 res;
			res.x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
			res.y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
			res.z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
			float w = m30 * point.x + m31 * point.y + m32 * point.z + m33;
			w = 1F / w;
			res.x *= w;
			res.y *= w;
			res.z *= w;
			return res;
		}

		/// <summary>Transforms a position by this matrix, assuming it is affine (fast, no perspective divide).</summary>
		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			Vector3 res;
			res.x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
			res.y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
			res.z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
			return res;
		}

		/// <summary>Transforms a direction by this matrix (ignores translation).</summary>
		public Vector3 MultiplyVector(Vector3 vector)
		{
			Vector3 res;
			res.x = m00 * vector.x + m01 * vector.y + m02 * vector.z;
			res.y = m10 * vector.x + m11 * vector.y + m12 * vector.z;
			res.z = m20 * vector.x + m21 * vector.y + m22 * vector.z;
			return res;
		}

		#endregion

		#region Operators

		/// <summary>Multiplies two matrices.</summary>
		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 res;
			res.m00 = lhs.m00 * rhs.m00 + lhs.m01 * rhs.m10 + lhs.m02 * rhs.m20 + lhs.m03 * rhs.m30;
			res.m01 = lhs.m00 * rhs.m01 + lhs.m01 * rhs.m11 + lhs.m02 * rhs.m21 + lhs.m03 * rhs.m31;
			res.m02 = lhs.m00 * rhs.m02 + lhs.m01 * rhs.m12 + lhs.m02 * rhs.m22 + lhs.m03 * rhs.m32;
			res.m03 = lhs.m00 * rhs.m03 + lhs.m01 * rhs.m13 + lhs.m02 * rhs.m23 + lhs.m03 * rhs.m33;

			res.m10 = lhs.m10 * rhs.m00 + lhs.m11 * rhs.m10 + lhs.m12 * rhs.m20 + lhs.m13 * rhs.m30;
			res.m11 = lhs.m10 * rhs.m01 + lhs.m11 * rhs.m11 + lhs.m12 * rhs.m21 + lhs.m13 * rhs.m31;
			res.m12 = lhs.m10 * rhs.m02 + lhs.m11 * rhs.m12 + lhs.m12 * rhs.m22 + lhs.m13 * rhs.m32;
			res.m13 = lhs.m10 * rhs.m03 + lhs.m11 * rhs.m13 + lhs.m12 * rhs.m23 + lhs.m13 * rhs.m33;

			res.m20 = lhs.m20 * rhs.m00 + lhs.m21 * rhs.m10 + lhs.m22 * rhs.m20 + lhs.m23 * rhs.m30;
			res.m21 = lhs.m20 * rhs.m01 + lhs.m21 * rhs.m11 + lhs.m22 * rhs.m21 + lhs.m23 * rhs.m31;
			res.m22 = lhs.m20 * rhs.m02 + lhs.m21 * rhs.m12 + lhs.m22 * rhs.m22 + lhs.m23 * rhs.m32;
			res.m23 = lhs.m20 * rhs.m03 + lhs.m21 * rhs.m13 + lhs.m22 * rhs.m23 + lhs.m23 * rhs.m33;

			res.m30 = lhs.m30 * rhs.m00 + lhs.m31 * rhs.m10 + lhs.m32 * rhs.m20 + lhs.m33 * rhs.m30;
			res.m31 = lhs.m30 * rhs.m01 + lhs.m31 * rhs.m11 + lhs.m32 * rhs.m21 + lhs.m33 * rhs.m31;
			res.m32 = lhs.m30 * rhs.m02 + lhs.m31 * rhs.m12 + lhs.m32 * rhs.m22 + lhs.m33 * rhs.m32;
			res.m33 = lhs.m30 * rhs.m03 + lhs.m31 * rhs.m13 + lhs.m32 * rhs.m23 + lhs.m33 * rhs.m33;
			return res;
		}

		/// <summary>Transforms a Vector4 by a matrix.</summary>
		public static Vector4 operator *(Matrix4x4 lhs, Vector4 vector)
		{
			Vector4 res;
			res.x = lhs.m00 * vector.x + lhs.m01 * vector.y + lhs.m02 * vector.z + lhs.m03 * vector.w;
			res.y = lhs.m10 * vector.x + lhs.m11 * vector.y + lhs.m12 * vector.z + lhs.m13 * vector.w;
			res.z = lhs.m20 * vector.x + lhs.m21 * vector.y + lhs.m22 * vector.z + lhs.m23 * vector.w;
			res.w = lhs.m30 * vector.x + lhs.m31 * vector.y + lhs.m32 * vector.z + lhs.m33 * vector.w;
			return res;
		}

		/// <summary>Returns true if every column is approximately equal (Vector4 equality).</summary>
		public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			return lhs.GetColumn(0) == rhs.GetColumn(0)
				&& lhs.GetColumn(1) == rhs.GetColumn(1)
				&& lhs.GetColumn(2) == rhs.GetColumn(2)
				&& lhs.GetColumn(3) == rhs.GetColumn(3);
		}

		/// <summary>Returns true if the matrices are not approximately equal.</summary>
		public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) { return !(lhs == rhs); }

		#endregion

		#region Object overrides

		/// <summary>Returns true if the given object is a Matrix4x4 with exactly the same elements.</summary>
		public override bool Equals(object other)
		{
			if (!(other is Matrix4x4))
				return false;
			return Equals((Matrix4x4)other);
		}

		/// <summary>Returns true if the given matrix has exactly the same elements.</summary>
		public bool Equals(Matrix4x4 other)
		{
			return GetColumn(0).Equals(other.GetColumn(0))
				&& GetColumn(1).Equals(other.GetColumn(1))
				&& GetColumn(2).Equals(other.GetColumn(2))
				&& GetColumn(3).Equals(other.GetColumn(3));
		}

		/// <summary>Hash code of the matrix.</summary>
		public override int GetHashCode()
		{
			return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
		}

		/// <summary>Returns the matrix as four tab-separated rows, each element formatted "F5".</summary>
		public override string ToString() { return ToString(null, null); }

		/// <summary>Returns the matrix as four tab-separated rows using the given numeric format.</summary>
		public string ToString(string format) { return ToString(format, null); }

		/// <summary>Returns the matrix as four tab-separated rows using the given numeric format and format provider.</summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F5";
			return string.Format("{0}\t{1}\t{2}\t{3}\n{4}\t{5}\t{6}\t{7}\n{8}\t{9}\t{10}\t{11}\n{12}\t{13}\t{14}\t{15}\n",
				MathFormat.Format(m00, format, formatProvider), MathFormat.Format(m01, format, formatProvider), MathFormat.Format(m02, format, formatProvider), MathFormat.Format(m03, format, formatProvider),
				MathFormat.Format(m10, format, formatProvider), MathFormat.Format(m11, format, formatProvider), MathFormat.Format(m12, format, formatProvider), MathFormat.Format(m13, format, formatProvider),
				MathFormat.Format(m20, format, formatProvider), MathFormat.Format(m21, format, formatProvider), MathFormat.Format(m22, format, formatProvider), MathFormat.Format(m23, format, formatProvider),
				MathFormat.Format(m30, format, formatProvider), MathFormat.Format(m31, format, formatProvider), MathFormat.Format(m32, format, formatProvider), MathFormat.Format(m33, format, formatProvider));
		}

		#endregion
	}
}
