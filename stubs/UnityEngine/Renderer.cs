// Part of the stand-in for the Unity engine: the base of renderers (smallest form; nothing is drawn).
namespace UnityEngine
{
	/// <summary>Draws its object with a material.</summary>
	public class Renderer : Component
	{
		#region Properties

		/// <summary>The material of this renderer, or null when it has none.</summary>
		public Material material { get; set; }

		#endregion
	}
}
