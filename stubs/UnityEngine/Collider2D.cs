// Part of the stand-in for the Unity engine: the base of 2D colliders (shapes for hit tests; no physics simulation).
namespace UnityEngine
{
	/// <summary>A 2D shape attached to an object, in the world's x-y plane.</summary>
	public abstract class Collider2D : Behaviour
	{
		#region Hit tests

		/// <summary>Does the shape contain the world point (x and y)? A disabled collider contains nothing.</summary>
		public bool OverlapPoint(Vector2 point)
		{
			if (!enabled || !gameObject.activeInHierarchy)
			{
				return false;
			}
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return ContainsLocalPoint(new Vector2(local.x, local.y));
		}

		/// <summary>Does the shape contain the point, given in the object's local space?</summary>
		protected abstract bool ContainsLocalPoint(Vector2 point);

		/// <summary>Do the two shapes overlap (edges included)? A disabled or inactive collider touches nothing.</summary>
		public bool IsTouching(Collider2D collider)
		{
			return IsLive && collider.IsLive && Physics2D.Overlap(this, collider);
		}

		/// <summary>Is the collider enabled on an active object, so that tests and queries see it?</summary>
		internal bool IsLive
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		#endregion
	}
}
