// Part of the stand-in for the Unity engine: a text shown in the world (its text and color; nothing is drawn).
namespace UnityEngine
{
	/// <summary>
	/// A text mesh: the text it shows and its color.
	/// </summary>
	public class TextMesh : Component
	{
		#region Properties

		/// <summary>The text shown.</summary>
		public string text { get; set; } = string.Empty;

		/// <summary>The color of the text.</summary>
		public Color color { get; set; } = Color.white;

		#endregion
	}
}
