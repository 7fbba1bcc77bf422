// Part of the stand-in for the Unity engine: axis-aligned bounding box.
using System;

namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned bounding box, stored as a center and extents (half the size).
	/// </summary>
	[Serializable]
	public struct Bounds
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
		public Vector3 min { get { return center - extents; } }

		/// <summary>The maximal point of the box (always center + extents).</summary>
		public Vector3 max { get { return center + extents; } }

		#endregion

		#region Methods

		/// <summary>Grows the bounds to include <paramref name="bounds"/>.</summary>
		public void Encapsulate(Bounds bounds)
		{
			Vector3 lo = Vector3.Min(min, bounds.min);
			Vector3 hi = Vector3.Max(max, bounds.max);
			m_Extents = (hi - lo) * 0.5F;
			m_Center = lo + m_Extents;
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

		#endregion
	}
}
