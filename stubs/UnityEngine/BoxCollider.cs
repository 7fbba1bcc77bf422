// Part of the stand-in for the Unity engine: a box-shaped 3D collider.
namespace UnityEngine
{
	/// <summary>A box, given by its centre and size in the object's local space.</summary>
	public class BoxCollider : Collider
	{
		#region Properties

		/// <summary>Centre of the box in local space.</summary>
		public Vector3 center { get; set; } = Vector3.zero;

		/// <summary>Size of the box in local space.</summary>
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>The world-space box enclosing the eight corners of the transformed box.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 half = size * 0.5f;
				Bounds result = new Bounds(transform.TransformPoint(center - half), Vector3.zero);
				for (int corner = 1; corner < 8; corner++)
				{
					Vector3 local = center + new Vector3((corner & 1) != 0 ? half.x : -half.x, (corner & 2) != 0 ? half.y : -half.y, (corner & 4) != 0 ? half.z : -half.z);
					result.Encapsulate(new Bounds(transform.TransformPoint(local), Vector3.zero));
				}
				return result;
			}
		}

		#endregion

		#region Hit tests

		/// <summary>Slab test of the ray against the box in local space.</summary>
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 origin = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 end = transform.InverseTransformPoint(ray.origin + ray.direction) - center;
			Vector3 direction = end - origin;
			float enter = 0f;
			float exit = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				float half = size[axis] * 0.5f;
				if (Mathf.Approximately(direction[axis], 0f))
				{
					if (origin[axis] < -half || origin[axis] > half)
					{
						return false;
					}
					continue;
				}
				float first = (-half - origin[axis]) / direction[axis];
				float second = (half - origin[axis]) / direction[axis];
				enter = Mathf.Max(enter, Mathf.Min(first, second));
				exit = Mathf.Min(exit, Mathf.Max(first, second));
			}
			// The local direction maps one world unit along the ray, so enter is a world distance.
			return enter <= exit && enter <= maxDistance;
		}

		#endregion
	}
}
