// Part of the stand-in for the Unity engine: what a 2D cast hit.
namespace UnityEngine
{
	/// <summary>A collider met by a 2D cast.</summary>
	public struct RaycastHit2D
	{
		/// <summary>How far the cast went before it met the collider.</summary>
		public float distance { get; set; }
	}
}
