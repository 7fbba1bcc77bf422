// Part of the stand-in for the Unity engine: the base of textures (the game's art is not written).
namespace UnityEngine
{
	/// <summary>
	/// An image used by materials.
	/// </summary>
	public class Texture : Object
	{
	}
}
