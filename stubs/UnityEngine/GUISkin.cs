// Part of the stand-in for the Unity engine: IMGUI skins (plain state).
namespace UnityEngine
{
	/// <summary>The styles of the IMGUI controls.</summary>
	public class GUISkin
	{
		/// <summary>The style of boxes.</summary>
		public GUIStyle box { get; } = new GUIStyle();
	}
}
