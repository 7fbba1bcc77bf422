// Part of the stand-in for the Unity engine: axis-aligned bounding box.
using System;

namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned bounding box, stored as a center and extents (half the size).
	/// </summary>
	[Serializable]
	public struct Bounds : IEquatable<Bounds>
	{
		#region Fields

		private Vector3 m_Center;
		private Vector3 m_Extents;

		#endregion

		#region Construction

		/// <summary>Creates a new Bounds with the given center and total size (extents are half the size).</summary>
		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5F;
		}

		#endregion

		#region Properties

		/// <summary>The center of the bounding box.</summary>
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }

		/// <summary>The total size of the box (always twice as large as the extents).</summary>
		public Vector3 size { get { return m_Extents * 2.0F; } set { m_Extents = value * 0.5F; } }

		/// <summary>The extents of the bounding box (always half of the size).</summary>
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }

		/// <summary>The minimal point of the box (always center - extents).</summary>
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }

		/// <summary>The maximal point of the box (always center + extents).</summary>
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		#endregion

		#region Methods

		/// <summary>Sets the bounds to the <paramref name="min"/> and <paramref name="max"/> values of the box.</summary>
		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5F;
			center = min + extents;
		}

		/// <summary>Grows the bounds to include <paramref name="point"/>.</summary>
		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		/// <summary>Grows the bounds to include <paramref name="bounds"/>.</summary>
		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		/// <summary>Expands the bounds by increasing its size by <paramref name="amount"/> along each side.</summary>
		public void Expand(float amount)
		{
			amount *= 0.5F;
			extents += new Vector3(amount, amount, amount);
		}

		/// <summary>Expands the bounds by increasing its size by <paramref name="amount"/> along each side.</summary>
		public void Expand(Vector3 amount)
		{
			extents += amount * 0.5F;
		}

		/// <summary>Returns true if <paramref name="point"/> is inside the bounding box (boundaries included).</summary>
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x
				&& point.y >= lo.y && point.y <= hi.y
				&& point.z >= lo.z && point.z <= hi.z;
		}

		/// <summary>Returns true if another bounding box intersects this bounding box.</summary>
		public bool Intersects(Bounds bounds)
		{
			return (min.x <= bounds.max.x) && (max.x >= bounds.min.x)
				&& (min.y <= bounds.max.y) && (max.y >= bounds.min.y)
				&& (min.z <= bounds.max.z) && (max.z >= bounds.min.z);
		}

		#endregion

		#region Operators

		/// <summary>Returns true if centers and extents are approximately equal.</summary>
		public static bool operator ==(Bounds lhs, Bounds rhs) { return lhs.center == rhs.center && lhs.extents == rhs.extents; }

		/// <summary>Returns true if the bounds differ.</summary>
		public static bool operator !=(Bounds lhs, Bounds rhs) { return !(lhs == rhs); }

		#endregion

		#region Object overrides

		/// <summary>Returns true if the given object is a Bounds with exactly the same center and extents.</summary>
		public override bool Equals(object other)
		{
			if (!(other is Bounds))
				return false;
			return Equals((Bounds)other);
		}

		/// <summary>Returns true if the given bounds have exactly the same center and extents.</summary>
		public bool Equals(Bounds other) { return center.Equals(other.center) && extents.Equals(other.extents); }

		/// <summary>Hash code of the bounds.</summary>
		public override int GetHashCode() { return center.GetHashCode() ^ (extents.GetHashCode() << 2); }

		/// <summary>Returns a formatted string like "Center: (0.00, 0.00, 0.00), Extents: (0.50, 0.50, 0.50)".</summary>
		public override string ToString() { return ToString(null, null); }

		/// <summary>Returns a formatted string using the given numeric format.</summary>
		public string ToString(string format) { return ToString(format, null); }

		/// <summary>Returns a formatted string using the given numeric format and format provider.</summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F2";
			return string.Format("Center: {0}, Extents: {1}", m_Center.ToString(format, formatProvider), m_Extents.ToString(format, formatProvider));
		}

		#endregion
	}
}
