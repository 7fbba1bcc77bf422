// Part of the stand-in for the Unity engine: a texture (smallest form; no pixels are kept, art is not written).
namespace UnityEngine
{
	/// <summary>An image asset.</summary>
	public class Texture : Object
	{
	}
}
