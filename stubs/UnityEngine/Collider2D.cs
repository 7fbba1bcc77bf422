// Part of the stand-in for the Unity engine: the base of 2D colliders (shapes for hit tests and casts; no physics
// simulation).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A 2D shape attached to an object, in the world's x-y plane.</summary>
	public abstract class Collider2D : Behaviour
	{
		#region Properties

		/// <summary>The box around the shape in the world.</summary>
		public abstract Bounds bounds { get; }

		#endregion

		#region Hit tests

		/// <summary>
		/// Moves the shape's box along the direction, up to the distance, and gives the other active colliders it meets,
		/// nearest first, with how far it went before meeting each (0 for those it overlaps from the start). The collider
		/// itself is left out. Returns how many hits were written into results.
		/// </summary>
		public int Cast(Vector2 direction, RaycastHit2D[] results, float distance)
		{
			Vector2 step = direction.normalized;
			Bounds own = bounds;
			List<float> hits = new List<float>();
			foreach (Collider2D other in FindObjectsOfType<Collider2D>())
			{
				if (other == this || !other.enabled)
				{
					continue;
				}
				Bounds target = other.bounds;
				float enter = 0f;
				float exit = distance;
				if (SweepAxis(own.min.x, own.max.x, target.min.x, target.max.x, step.x, ref enter, ref exit)
					&& SweepAxis(own.min.y, own.max.y, target.min.y, target.max.y, step.y, ref enter, ref exit))
				{
					hits.Add(enter);
				}
			}
			hits.Sort();
			int count = Mathf.Min(hits.Count, results.Length);
			for (int i = 0; i < count; i++)
			{
				results[i] = new RaycastHit2D { distance = hits[i] };
			}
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

		#endregion
	}
}
