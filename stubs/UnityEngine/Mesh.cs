// Part of the stand-in for the Unity engine: mesh data (vertices and their colors; nothing is drawn).
namespace UnityEngine
{
	/// <summary>A mesh: its vertices and their colors.</summary>
	public sealed class Mesh : Object
	{
		#region Fields

		private Vector3[] m_Vertices = new Vector3[0];
		private Color[] m_Colors = new Color[0];

		#endregion

		#region Properties

		/// <summary>The vertex positions; a copy, as in Unity.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[])value.Clone(); }
		}

		/// <summary>The number of vertices.</summary>
		public int vertexCount
		{
			get { return m_Vertices.Length; }
		}

		/// <summary>The vertex colors, one a vertex, or none; a copy, as in Unity.</summary>
		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = (Color[])value.Clone(); }
		}

		#endregion
	}
}
