// Part of the stand-in for the Unity engine: a box-shaped 3D collider.
namespace UnityEngine
{
	/// <summary>A box collider: a box of <see cref="size"/> around <see cref="center"/>, in the object's local space.</summary>
	public class BoxCollider : Collider
	{
		#region Fields

		[SerializeField]
		private Vector3 m_Center;
		[SerializeField]
		private Vector3 m_Size = new Vector3(1f, 1f, 1f);

		#endregion

		#region Properties

		/// <summary>Center of the box in local space.</summary>
		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		/// <summary>Size of the box in local space.</summary>
		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		/// <summary>The world-space box around the transformed box; empty while the object is inactive.</summary>
		public override Bounds bounds
		{
			get
			{
				if (!gameObject.activeInHierarchy)
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Vector3 extents = m_Size * 0.5f;
				Bounds result = new Bounds(transform.TransformPoint(m_Center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3(
						(i & 1) == 0 ? -extents.x : extents.x,
						(i & 2) == 0 ? -extents.y : extents.y,
						(i & 4) == 0 ? -extents.z : extents.z);
					result.Encapsulate(new Bounds(transform.TransformPoint(m_Center + corner), Vector3.zero));
				}
				return result;
			}
		}

		#endregion

		#region Hit tests

		/// <summary>Slab test of the ray against the box in local space; an inactive object is never hit.</summary>
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!gameObject.activeInHierarchy)
			{
				return false;
			}
			Vector3 origin = transform.InverseTransformPoint(ray.origin) - m_Center;
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - m_Center - origin;
			float enter = 0f;
			float exit = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				float half = m_Size[axis] * 0.5f;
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
