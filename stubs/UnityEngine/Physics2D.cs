// Part of the stand-in for the Unity engine: 2D queries over the scene's colliders (shapes only, no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Line casts through the loaded scenes' enabled 2D colliders, and the overlap of two shapes.</summary>
	public static class Physics2D
	{
		#region Queries

		/// <summary>Every collider the segment from start to end meets, nearest first.</summary>
		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			float length = Vector2.Distance(start, end);
			foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
			{
				float? entry = collider.IsLive ? EntryRatio(collider, start, end) : null;
				if (entry.HasValue)
				{
					hits.Add(new RaycastHit2D { collider = collider, distance = entry.Value * length });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		/// <summary>The colliders the segment meets, nearest first, written into results as far as it holds; gives how many were written.</summary>
		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results)
		{
			RaycastHit2D[] hits = LinecastAll(start, end);
			int count = Mathf.Min(hits.Length, results.Length);
			System.Array.Copy(hits, results, count);
			return count;
		}

		#endregion

		#region Shapes

		/// <summary>Do the two colliders' shapes overlap (edges included)?</summary>
		internal static bool Overlap(Collider2D a, Collider2D b)
		{
			CircleCollider2D circleA = a as CircleCollider2D;
			CircleCollider2D circleB = b as CircleCollider2D;
			if (circleA != null && circleB != null)
			{
				return Vector2.Distance(circleA.WorldCenter, circleB.WorldCenter) <= circleA.WorldRadius + circleB.WorldRadius;
			}
			if (circleA != null || circleB != null)
			{
				CircleCollider2D circle = circleA ?? circleB;
				Vector2[] polygon = ((BoxCollider2D)(circleA != null ? b : a)).WorldCorners();
				return CircleTouchesPolygon(circle.WorldCenter, circle.WorldRadius, polygon);
			}
			return !HasSeparatingAxis(((BoxCollider2D)a).WorldCorners(), ((BoxCollider2D)b).WorldCorners());
		}

		/// <summary>Where along the segment (0 to 1) it enters the collider's shape, 0 when it starts inside; null when it misses.</summary>
		private static float? EntryRatio(Collider2D collider, Vector2 start, Vector2 end)
		{
			CircleCollider2D circle = collider as CircleCollider2D;
			if (circle != null)
			{
				return SegmentEntersCircle(start, end, circle.WorldCenter, circle.WorldRadius);
			}
			return SegmentEntersPolygon(start, end, ((BoxCollider2D)collider).WorldCorners());
		}

		/// <summary>Is there an edge normal of either polygon along which their projections don't meet?</summary>
		private static bool HasSeparatingAxis(Vector2[] a, Vector2[] b)
		{
			foreach (Vector2[] polygon in new[] { a, b })
			{
				for (int i = 0; i < polygon.Length; i++)
				{
					Vector2 edge = polygon[(i + 1) % polygon.Length] - polygon[i];
					Vector2 axis = new Vector2(-edge.y, edge.x);
					Vector2 rangeA = Project(a, axis);
					Vector2 rangeB = Project(b, axis);
					if (rangeA.y < rangeB.x || rangeB.y < rangeA.x)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>The smallest (x) and largest (y) projection of the points on the axis.</summary>
		private static Vector2 Project(Vector2[] points, Vector2 axis)
		{
			Vector2 range = new Vector2(float.MaxValue, float.MinValue);
			foreach (Vector2 point in points)
			{
				float projection = Vector2.Dot(point, axis);
				range.x = Mathf.Min(range.x, projection);
				range.y = Mathf.Max(range.y, projection);
			}
			return range;
		}

		/// <summary>Is the centre inside the convex polygon, or within the radius of one of its edges?</summary>
		private static bool CircleTouchesPolygon(Vector2 center, float radius, Vector2[] polygon)
		{
			if (SegmentEntersPolygon(center, center, polygon).HasValue)
			{
				return true;
			}
			for (int i = 0; i < polygon.Length; i++)
			{
				Vector2 from = polygon[i];
				Vector2 edge = polygon[(i + 1) % polygon.Length] - from;
				float along = Mathf.Clamp01(Vector2.Dot(center - from, edge) / Vector2.Dot(edge, edge));
				if (Vector2.Distance(center, from + edge * along) <= radius)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Clips the segment against each edge of the convex polygon (Cyrus-Beck): the entry ratio, or null when nothing is left.</summary>
		private static float? SegmentEntersPolygon(Vector2 start, Vector2 end, Vector2[] polygon)
		{
			// The polygon's turning sign makes each edge's normal point inwards.
			Vector2 first = polygon[1] - polygon[0];
			Vector2 second = polygon[2] - polygon[1];
			float winding = Mathf.Sign(first.x * second.y - first.y * second.x);
			Vector2 direction = end - start;
			float enter = 0f;
			float exit = 1f;
			for (int i = 0; i < polygon.Length; i++)
			{
				Vector2 edge = polygon[(i + 1) % polygon.Length] - polygon[i];
				Vector2 inward = new Vector2(-edge.y, edge.x) * winding;
				float distance = Vector2.Dot(start - polygon[i], inward);
				float approach = Vector2.Dot(direction, inward);
				if (approach == 0f)
				{
					if (distance < 0f)
					{
						return null;
					}
					continue;
				}
				float ratio = -distance / approach;
				if (approach > 0f)
				{
					enter = Mathf.Max(enter, ratio);
				}
				else
				{
					exit = Mathf.Min(exit, ratio);
				}
				if (enter > exit)
				{
					return null;
				}
			}
			return enter;
		}

		/// <summary>Where along the segment (0 to 1) it enters the circle, 0 when it starts inside; null when it misses.</summary>
		private static float? SegmentEntersCircle(Vector2 start, Vector2 end, Vector2 center, float radius)
		{
			Vector2 direction = end - start;
			Vector2 fromCenter = start - center;
			float c = Vector2.Dot(fromCenter, fromCenter) - radius * radius;
			if (c <= 0f)
			{
				return 0f;
			}
			float a = Vector2.Dot(direction, direction);
			float b = 2f * Vector2.Dot(fromCenter, direction);
			float discriminant = b * b - 4f * a * c;
			if (a == 0f || discriminant < 0f)
			{
				return null;
			}
			float ratio = (-b - Mathf.Sqrt(discriminant)) / (2f * a);
			return ratio >= 0f && ratio <= 1f ? ratio : (float?)null;
		}

		#endregion
	}
}
