// Part of the stand-in for the Unity engine: a 2D collider along a line of points.
namespace UnityEngine
{
	/// <summary>A line through its points, in the object's local space; it contains no point, as it has no area.</summary>
	public class EdgeCollider2D : Collider2D
	{
		#region Properties

		/// <summary>The points of the line, in local space.</summary>
		public Vector2[] points { get; set; } = new Vector2[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		#endregion

		#region Hit tests

		/// <summary>A line holds no point.</summary>
		protected override bool ContainsLocalPoint(Vector2 point)
		{
			return false;
		}

		/// <summary>The rectangle around the points.</summary>
		protected override void GetLocalRect(out Vector2 min, out Vector2 max)
		{
			min = points[0];
			max = points[0];
			foreach (Vector2 point in points)
			{
				min = new Vector2(Mathf.Min(min.x, point.x), Mathf.Min(min.y, point.y));
				max = new Vector2(Mathf.Max(max.x, point.x), Mathf.Max(max.y, point.y));
			}
		}

		#endregion
	}
}
