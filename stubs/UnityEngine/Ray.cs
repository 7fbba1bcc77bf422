// Part of the stand-in for the Unity engine: a half-line in 3D.
namespace UnityEngine
{
	/// <summary>A ray: a start point and a direction.</summary>
	public struct Ray
	{
		#region Fields

		private Vector3 m_Origin;
		private Vector3 m_Direction;

		#endregion

		#region Construction

		/// <summary>Creates a ray starting at origin along direction (normalized).</summary>
		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		#endregion

		#region Properties

		/// <summary>The start point.</summary>
		public Vector3 origin { get { return m_Origin; } }

		/// <summary>The direction, of length 1.</summary>
		public Vector3 direction { get { return m_Direction; } }

		#endregion
	}
}
