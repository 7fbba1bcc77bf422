// Part of the stand-in for the Unity engine: the base of 2D colliders (shapes for hit tests, casts and the contacts
// Rigidbody2D reports; no physics response).
using System.Collections.Generic;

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

		/// <summary>
		/// Moves the shape's box along the direction, up to the distance, and gives the other live colliders it meets,
		/// nearest first, with how far it went before meeting each (0 for those it overlaps from the start). The collider
		/// itself is left out. Returns how many hits were written into results.
		/// </summary>
		public int Cast(Vector2 direction, RaycastHit2D[] results, float distance)
		{
			Vector2 step = direction.normalized;
			Bounds own = bounds;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D other in FindObjectsOfType<Collider2D>())
			{
				if (other == this || !other.IsLive)
				{
					continue;
				}
				Bounds target = other.bounds;
				float enter = 0f;
				float exit = distance;
				if (SweepAxis(own.min.x, own.max.x, target.min.x, target.max.x, step.x, ref enter, ref exit)
					&& SweepAxis(own.min.y, own.max.y, target.min.y, target.max.y, step.y, ref enter, ref exit))
				{
					hits.Add(new RaycastHit2D { collider = other, distance = enter });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			int count = Mathf.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, count);
			return count;
		}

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

		/// <summary>
		/// Narrows [enter, exit], the travel over which the moving span [min, max] overlaps the span [targetMin,
		/// targetMax] on one axis; false when they never overlap within it.
		/// </summary>
		private static bool SweepAxis(float min, float max, float targetMin, float targetMax, float speed, ref float enter, ref float exit)
		{
			if (Mathf.Approximately(speed, 0f))
			{
				return max >= targetMin && min <= targetMax && enter <= exit;
			}
			float first = (targetMin - max) / speed;
			float last = (targetMax - min) / speed;
			if (first > last)
			{
				float swap = first;
				first = last;
				last = swap;
			}
			enter = Mathf.Max(enter, first);
			exit = Mathf.Min(exit, last);
			return enter <= exit;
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
