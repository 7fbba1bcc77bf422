// Part of the stand-in for the Unity engine: 2D rectangle.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A 2D rectangle defined by X and Y position, width and height.
	/// </summary>
	[Serializable]
	public struct Rect : IEquatable<Rect>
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

		/// <summary>Creates a rectangle given a position and size.</summary>
		public Rect(Vector2 position, Vector2 size)
		{
			m_XMin = position.x;
			m_YMin = position.y;
			m_Width = size.x;
			m_Height = size.y;
		}

		/// <summary>Creates a copy of <paramref name="source"/>.</summary>
		public Rect(Rect source)
		{
			m_XMin = source.m_XMin;
			m_YMin = source.m_YMin;
			m_Width = source.m_Width;
			m_Height = source.m_Height;
		}

		/// <summary>Shorthand for Rect(0, 0, 0, 0).</summary>
		public static Rect zero { get { return new Rect(0.0f, 0.0f, 0.0f, 0.0f); } }

		/// <summary>Creates a rectangle from min/max coordinate values.</summary>
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		/// <summary>Sets the components of an existing rectangle.</summary>
		public void Set(float x, float y, float width, float height)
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

		/// <summary>The X and Y position of the rectangle.</summary>
		public Vector2 position
		{
			get { return new Vector2(m_XMin, m_YMin); }
			set { m_XMin = value.x; m_YMin = value.y; }
		}

		/// <summary>The width and height of the rectangle.</summary>
		public Vector2 size
		{
			get { return new Vector2(m_Width, m_Height); }
			set { m_Width = value.x; m_Height = value.y; }
		}

		/// <summary>The position of the center of the rectangle (setting it keeps the size).</summary>
		public Vector2 center
		{
			get { return new Vector2(x + m_Width / 2f, y + m_Height / 2f); }
			set
			{
				m_XMin = value.x - m_Width / 2f;
				m_YMin = value.y - m_Height / 2f;
			}
		}

		/// <summary>The position of the minimum corner of the rectangle (setting it keeps the maximum corner).</summary>
		public Vector2 min
		{
			get { return new Vector2(xMin, yMin); }
			set { xMin = value.x; yMin = value.y; }
		}

		/// <summary>The position of the maximum corner of the rectangle (setting it keeps the minimum corner).</summary>
		public Vector2 max
		{
			get { return new Vector2(xMax, yMax); }
			set { xMax = value.x; yMax = value.y; }
		}

		/// <summary>The minimum X coordinate of the rectangle (setting it keeps xMax).</summary>
		public float xMin
		{
			get { return m_XMin; }
			set
			{
				float oldxmax = xMax;
				m_XMin = value;
				m_Width = oldxmax - m_XMin;
			}
		}

		/// <summary>The minimum Y coordinate of the rectangle (setting it keeps yMax).</summary>
		public float yMin
		{
			get { return m_YMin; }
			set
			{
				float oldymax = yMax;
				m_YMin = value;
				m_Height = oldymax - m_YMin;
			}
		}

		/// <summary>The maximum X coordinate of the rectangle (setting it keeps xMin).</summary>
		public float xMax
		{
			get { return m_Width + m_XMin; }
			set { m_Width = value - m_XMin; }
		}

		/// <summary>The maximum Y coordinate of the rectangle (setting it keeps yMin).</summary>
		public float yMax
		{
			get { return m_Height + m_YMin; }
			set { m_Height = value - m_YMin; }
		}

		#endregion

		#region Queries

		/// <summary>Returns true if the x and y of <paramref name="point"/> lie inside the rectangle (min inclusive, max exclusive).</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		/// <summary>Returns true if the x and y of <paramref name="point"/> lie inside the rectangle (min inclusive, max exclusive).</summary>
		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		/// <summary>Returns true if the other rectangle overlaps this one.</summary>
		public bool Overlaps(Rect other)
		{
			return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		}

		#endregion

		#region Operators

		/// <summary>Returns true if the rectangles are exactly the same.</summary>
		public static bool operator ==(Rect lhs, Rect rhs)
		{
			return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
		}

		/// <summary>Returns true if the rectangles are different.</summary>
		public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

		#endregion

		#region Object overrides

		/// <summary>Returns true if the given object is a Rect with exactly the same values.</summary>
		public override bool Equals(object other)
		{
			if (!(other is Rect))
				return false;
			return Equals((Rect)other);
		}

		/// <summary>Returns true if the given rectangle has exactly the same values.</summary>
		public bool Equals(Rect other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
		}

		/// <summary>Hash code of the rectangle.</summary>
		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
		}

		/// <summary>Returns a formatted string like "(x:0.00, y:0.00, width:1.00, height:1.00)".</summary>
		public override string ToString() { return ToString(null, null); }

		/// <summary>Returns a formatted string using the given numeric format for each value.</summary>
		public string ToString(string format) { return ToString(format, null); }

		/// <summary>Returns a formatted string using the given numeric format and format provider.</summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F2";
			return string.Format("(x:{0}, y:{1}, width:{2}, height:{3})", MathFormat.Format(x, format, formatProvider), MathFormat.Format(y, format, formatProvider), MathFormat.Format(width, format, formatProvider), MathFormat.Format(height, format, formatProvider));
		}

		#endregion
	}
}
