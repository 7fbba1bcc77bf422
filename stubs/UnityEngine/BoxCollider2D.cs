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

		/// <summary>The world-space box around the rectangle's corners.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector2[] corners = WorldCorners();
				Vector3 min = corners[0];
				Vector3 max = corners[0];
				foreach (Vector2 corner in corners)
				{
					min = Vector3.Min(min, corner);
					max = Vector3.Max(max, corner);
				}
				min.z = max.z = transform.position.z;
				return new Bounds((min + max) * 0.5f, max - min);
			}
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
