// Part of the stand-in for the Unity engine: IMGUI layout options (nothing is laid out).
namespace UnityEngine
{
	/// <summary>An option of an automatically laid out control, made by <see cref="GUILayout"/>.</summary>
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}
}
