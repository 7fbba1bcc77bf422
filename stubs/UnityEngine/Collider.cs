// Part of the stand-in for the Unity engine: the base of colliders (smallest form: the bounds the code reads).
namespace UnityEngine
{
	/// <summary>A shape of the object in the physics world.</summary>
	public abstract class Collider : Component
	{
		#region Properties

		/// <summary>The world-space box around the collider; empty while its object is inactive.</summary>
		public abstract Bounds bounds { get; }

		#endregion
	}
}
