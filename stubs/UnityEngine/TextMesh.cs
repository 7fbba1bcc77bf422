// Part of the stand-in for the Unity engine: 3D text (nothing is rendered).
namespace UnityEngine
{
	/// <summary>Text drawn in the world by the object's renderer.</summary>
	public class TextMesh : Component
	{
	}
}
