// Part of the stand-in for the Unity engine: what makes an object visible (it keeps its material; nothing is drawn).
namespace UnityEngine
{
	/// <summary>
	/// A renderer: the material it draws its object with.
	/// </summary>
	public class Renderer : Component
	{
		#region Properties

		/// <summary>The material, shared with the other renderers that use it.</summary>
		public Material sharedMaterial { get; set; }

		/// <summary>Is the object drawn?</summary>
		public bool enabled { get; set; } = true;

		#endregion
	}
}
