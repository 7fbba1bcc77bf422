// Part of the stand-in for the Unity engine: the component holding a GameObject's mesh.
namespace UnityEngine
{
	/// <summary>Holds the mesh a GameObject shows.</summary>
	public sealed class MeshFilter : Component
	{
		#region Fields

		private Mesh m_Mesh;

		#endregion

		#region Properties

		/// <summary>The mesh of this filter; an empty one is made on first use when none is set.</summary>
		public Mesh mesh
		{
			get
			{
				if(m_Mesh == null)
				{
					m_Mesh = new Mesh();
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}

		#endregion
	}
}
