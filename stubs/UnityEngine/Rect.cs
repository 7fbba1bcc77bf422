// Part of the stand-in for the Unity engine: 2D rectangle.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A 2D rectangle defined by X and Y position, width and height.
	/// </summary>
	[Serializable]
	public struct Rect
	{
		#region Fields

		private float m_XMin;
		private float m_YMin;
		private float m_Width;
		private float m_Height;

		#endregion

		#region Construction

		/// <summary>Creates a new rectangle.</summary>
		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		#endregion

		#region Properties

		/// <summary>The X coordinate of the rectangle.</summary>
		public float x { get { return m_XMin; } set { m_XMin = value; } }

		/// <summary>The Y coordinate of the rectangle.</summary>
		public float y { get { return m_YMin; } set { m_YMin = value; } }

		/// <summary>The width of the rectangle, measured from the X position.</summary>
		public float width { get { return m_Width; } set { m_Width = value; } }

		/// <summary>The height of the rectangle, measured from the Y position.</summary>
		public float height { get { return m_Height; } set { m_Height = value; } }

		#endregion
	}
}
