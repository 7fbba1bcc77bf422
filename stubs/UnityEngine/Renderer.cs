// Part of the stand-in for the Unity engine: the base of renderers, holding a material (nothing is rendered).
namespace UnityEngine
{
	/// <summary>Draws its object with a material.</summary>
	public class Renderer : Component
	{
		#region Fields

		private Material m_Material;

		#endregion

		#region Properties

		/// <summary>The material, shared with the other renderers that use it.</summary>
		public Material sharedMaterial { get; set; }

		/// <summary>
		/// This renderer's own material: made on first use as a copy of the shared one (or blank without one), and then
		/// the renderer's material, as in Unity.
		/// </summary>
		public Material material
		{
			get
			{
				if (m_Material == null || sharedMaterial != m_Material)
				{
					m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
					sharedMaterial = m_Material;
				}
				return m_Material;
			}
		}

		/// <summary>Is the object drawn?</summary>
		public bool enabled { get; set; } = true;

		/// <summary>
		/// The world-space box around the mesh of the object's MeshFilter; an empty box at the object's position when
		/// there is no mesh.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Vector3[] vertices = filter != null && filter.mesh != null ? filter.mesh.vertices : null;
				if (vertices == null || vertices.Length == 0)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				Bounds result = new Bounds(transform.TransformPoint(vertices[0]), Vector3.zero);
				foreach (Vector3 vertex in vertices)
				{
					result.Encapsulate(new Bounds(transform.TransformPoint(vertex), Vector3.zero));
				}
				return result;
			}
		}

		#endregion
	}
}
