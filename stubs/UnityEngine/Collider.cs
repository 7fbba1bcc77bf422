// Part of the stand-in for the Unity engine: the base of 3D colliders (shapes for hit tests; no physics simulation).
namespace UnityEngine
{
	/// <summary>A 3D shape attached to an object, tested against rays.</summary>
	public abstract class Collider : Component
	{
		#region Properties

		/// <summary>The world-space box around the collider; empty while its object is inactive.</summary>
		public abstract Bounds bounds { get; }

		#endregion

		#region Hit tests

		/// <summary>Casts the ray against this collider only; true when it hits within maxDistance.</summary>
		public abstract bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance);

		#endregion
	}
}
