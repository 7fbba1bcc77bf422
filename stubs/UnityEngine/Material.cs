// Part of the stand-in for the Unity engine: a material (smallest form: the state the code sets).
namespace UnityEngine
{
	/// <summary>How a renderer draws; only its main color is kept.</summary>
	public class Material : Object
	{
		#region Properties

		/// <summary>The main color.</summary>
		public Color color { get; set; } = Color.white;

		#endregion
	}
}
