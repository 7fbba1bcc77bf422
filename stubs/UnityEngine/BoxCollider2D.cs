// Part of the stand-in for the Unity engine: a rectangle-shaped 2D collider.
namespace UnityEngine
{
	/// <summary>A rectangle, given by its offset and size in the object's local space.</summary>
	public class BoxCollider2D : Collider2D
	{
		#region Properties

		/// <summary>Size of the rectangle in local space.</summary>
		public Vector2 size { get; set; } = Vector2.one;

		/// <summary>Centre of the rectangle in local space.</summary>
		public Vector2 offset { get; set; } = Vector2.zero;

		#endregion

		#region Hit tests

		/// <summary>Is the point within half the size of the offset on both axes?</summary>
		protected override bool ContainsLocalPoint(Vector2 point)
		{
			return Mathf.Abs(point.x - offset.x) <= size.x * 0.5f && Mathf.Abs(point.y - offset.y) <= size.y * 0.5f;
		}

		/// <summary>The rectangle itself.</summary>
		protected override void GetLocalRect(out Vector2 min, out Vector2 max)
		{
			min = offset - size * 0.5f;
			max = offset + size * 0.5f;
		}

		/// <summary>The rectangle's corners in world space (x and y), in order around it.</summary>
		internal Vector2[] WorldCorners()
		{
			Vector2 half = size * 0.5f;
			return new Vector2[]
			{
				transform.TransformPoint(offset + new Vector2(-half.x, -half.y)),
				transform.TransformPoint(offset + new Vector2(half.x, -half.y)),
				transform.TransformPoint(offset + new Vector2(half.x, half.y)),
				transform.TransformPoint(offset + new Vector2(-half.x, half.y)),
			};
		}

		#endregion
	}
}
