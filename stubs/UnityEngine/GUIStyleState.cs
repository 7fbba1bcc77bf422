// Part of the stand-in for the Unity engine: IMGUI, the look of a style in one state (plain state).
namespace UnityEngine
{
	/// <summary>The look of a <see cref="GUIStyle"/> in one state.</summary>
	public class GUIStyleState
	{
		/// <summary>The text colour.</summary>
		public Color textColor { get; set; } = Color.black;
	}
}
