// Part of the stand-in for the Unity engine: the rendering namespace, which a game file imports without using any of
// its types.
namespace UnityEngine.Rendering
{
	/// <summary>
	/// Keeps the namespace declared.
	/// </summary>
	internal static class NamespaceDoc
	{
	}
}
