// Part of the stand-in for the Unity engine: what a 2D line cast hit.
namespace UnityEngine
{
	/// <summary>A collider a 2D cast met, and how far along the cast it met it.</summary>
	public struct RaycastHit2D
	{
		#region Properties

		/// <summary>The collider hit.</summary>
		public Collider2D collider { get; internal set; }

		/// <summary>World distance from the cast's start to where it enters the collider (0 when it starts inside).</summary>
		public float distance { get; internal set; }

		#endregion
	}
}
