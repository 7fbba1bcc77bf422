// Part of the stand-in for the Unity engine: what a 3D ray cast hit.
namespace UnityEngine
{
	/// <summary>Information about a ray cast hit. The game reads nothing of it.</summary>
	public struct RaycastHit
	{
	}
}
