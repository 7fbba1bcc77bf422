using UnityEngine;

namespace Landano.Utilities
{
	/// <summary>
	/// Colors a mesh: every vertex of it takes the color set on this component.
	/// </summary>
	public class MeshColorSetter : MonoBehaviour
	{
		#region Vars
		/// <summary>
		/// The color the mesh takes.
		/// </summary>
		[SerializeField]
		private Color m_Color = Color.white;
		#endregion

		#region Public Methods
		/// <summary>
		/// Gives every vertex of the filter's mesh this component's color.
		/// </summary>
		/// <param name="meshFilter">The mesh filter</param>
		public void Set(MeshFilter meshFilter)
		{
			Mesh mesh = meshFilter.mesh;
			Color[] colors = new Color[mesh.vertexCount];
			for(int i = 0; i < colors.Length; ++i)
			{
				colors[i] = m_Color;
			}
			mesh.colors = colors;
		}
		#endregion
	}
}
