// Part of the stand-in for the Unity engine: draws a line through points (it keeps them; nothing is drawn).
namespace UnityEngine
{
	/// <summary>
	/// A line through a number of points, in world or local space.
	/// </summary>
	public class LineRenderer : Renderer
	{
		#region Fields

		private Vector3[] m_Positions = new Vector3[0];

		#endregion

		#region Properties

		/// <summary>The number of points; new points are at the origin.</summary>
		public int positionCount
		{
			get { return m_Positions.Length; }
			set { System.Array.Resize(ref m_Positions, System.Math.Max(0, value)); }
		}

		/// <summary>Are the points in world space (else in the object's space)?</summary>
		public bool useWorldSpace { get; set; } = true;

		#endregion

		#region Public API

		/// <summary>Sets the point at the index.</summary>
		public void SetPosition(int index, Vector3 position)
		{
			m_Positions[index] = position;
		}

		/// <summary>The point at the index.</summary>
		public Vector3 GetPosition(int index)
		{
			return m_Positions[index];
		}

		#endregion
	}
}
