// Part of the stand-in for the Unity engine: the renderer of a mesh.
namespace UnityEngine
{
	/// <summary>
	/// Draws the mesh of its object's MeshFilter (nothing is drawn in the stand-in).
	/// </summary>
	public class MeshRenderer : Renderer
	{
	}
}
