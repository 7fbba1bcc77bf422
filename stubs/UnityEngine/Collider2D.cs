// Part of the stand-in for the Unity engine: the base of 2D colliders (shapes for hit tests and for the contacts
// Rigidbody2D reports; no physics response).
namespace UnityEngine
{
	/// <summary>A 2D shape attached to an object, in the world's x-y plane.</summary>
	public abstract class Collider2D : Behaviour
	{
		#region Properties

		/// <summary>Is the shape a trigger, whose contacts are told as triggers rather than collisions?</summary>
		public bool isTrigger { get; set; }

		/// <summary>The world-space box around the shape, at the object's depth.</summary>
		public Bounds bounds
		{
			get
			{
				Vector2 min;
				Vector2 max;
				GetLocalRect(out min, out max);
				Bounds result = new Bounds(transform.TransformPoint(new Vector3(min.x, min.y, 0f)), Vector3.zero);
				result.Encapsulate(new Bounds(transform.TransformPoint(new Vector3(max.x, min.y, 0f)), Vector3.zero));
				result.Encapsulate(new Bounds(transform.TransformPoint(new Vector3(min.x, max.y, 0f)), Vector3.zero));
				result.Encapsulate(new Bounds(transform.TransformPoint(new Vector3(max.x, max.y, 0f)), Vector3.zero));
				return result;
			}
		}

		#endregion

		#region Hit tests

		/// <summary>The rectangle around the shape in the object's local space.</summary>
		protected abstract void GetLocalRect(out Vector2 min, out Vector2 max);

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
