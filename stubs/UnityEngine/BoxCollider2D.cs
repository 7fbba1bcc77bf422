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

		/// <summary>The box around the rectangle's corners in the world; empty on an inactive object.</summary>
		public override Bounds bounds
		{
			get
			{
				if (!gameObject.activeInHierarchy)
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Bounds result = new Bounds(transform.TransformPoint(offset), Vector3.zero);
				for (int i = 0; i < 4; i++)
				{
					Vector2 corner = offset + new Vector2(((i & 1) == 0 ? -0.5f : 0.5f) * size.x, ((i & 2) == 0 ? -0.5f : 0.5f) * size.y);
					result.Encapsulate(new Bounds(transform.TransformPoint(corner), Vector3.zero));
				}
				return result;
			}
		}

		#endregion

		#region Hit tests

		/// <summary>Is the point within half the size of the offset on both axes?</summary>
		protected override bool ContainsLocalPoint(Vector2 point)
		{
			return Mathf.Abs(point.x - offset.x) <= size.x * 0.5f && Mathf.Abs(point.y - offset.y) <= size.y * 0.5f;
		}

		#endregion
	}
}
