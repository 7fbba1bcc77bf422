// Part of the stand-in for the Unity engine: font styles (Unity's values).
namespace UnityEngine
{
	/// <summary>The style of a font.</summary>
	public enum FontStyle
	{
		/// <summary>Bold.</summary>
		Bold = 1
	}
}
