using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// A Bézier curve through the object's control points, given in its local space.
	/// </summary>
	public class BezierPath : MonoBehaviour
	{
		#region Vars
		[SerializeField]
		private List<Vector3> m_ControlPoints = new List<Vector3>();
		#endregion

		#region Public Methods
		/// <summary>
		/// The point of the curve at the ratio (0 at the first control point, 1 at the last), in local or world space.
		/// </summary>
		public Vector3 GetPointOnPath(float ratio, Space space)
		{
			// De Casteljau: each pass lerps the neighbouring points until one is left.
			List<Vector3> points = new List<Vector3>(m_ControlPoints);
			for(int count = points.Count - 1; count > 0; --count)
			{
				for(int i = 0; i < count; ++i)
				{
					points[i] = Vector3.Lerp(points[i], points[i + 1], ratio);
				}
			}

			return space == Space.World ? transform.TransformPoint(points[0]) : points[0];
		}
		#endregion
	}
}
