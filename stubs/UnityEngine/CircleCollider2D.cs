// Part of the stand-in for the Unity engine: a circle-shaped 2D collider.
namespace UnityEngine
{
	/// <summary>A circle, given by its offset and radius in the object's local space; the world radius is scaled by the larger of the object's x and y scales.</summary>
	public class CircleCollider2D : Collider2D
	{
		#region Properties

		/// <summary>Radius in local space.</summary>
		public float radius { get; set; } = 0.5f;

		/// <summary>Centre of the circle in local space.</summary>
		public Vector2 offset { get; set; } = Vector2.zero;

		/// <summary>Centre in world space (x and y).</summary>
		internal Vector2 WorldCenter
		{
			get { return transform.TransformPoint(offset); }
		}

		/// <summary>Radius in world space.</summary>
		internal float WorldRadius
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
			}
		}

		#endregion

		#region Hit tests

		/// <summary>Is the point, taken to world space, within the world radius of the centre?</summary>
		protected override bool ContainsLocalPoint(Vector2 point)
		{
			return Vector2.Distance(transform.TransformPoint(point), WorldCenter) <= WorldRadius;
		}

		/// <summary>The square around the circle.</summary>
		protected override void GetLocalRect(out Vector2 min, out Vector2 max)
		{
			min = offset - new Vector2(radius, radius);
			max = offset + new Vector2(radius, radius);
		}

		#endregion
	}
}
