// Part of the stand-in for the Unity engine: the assertions namespace, which game files import without using any of
// its types.
namespace UnityEngine.Assertions
{
	/// <summary>
	/// Keeps the namespace declared.
	/// </summary>
	internal static class NamespaceDoc
	{
	}
}
