// Part of the stand-in for the Unity engine: where text is anchored in its rectangle (Unity's values).
namespace UnityEngine
{
	/// <summary>Where text is anchored in its rectangle.</summary>
	public enum TextAnchor
	{
		/// <summary>Centered at the bottom.</summary>
		LowerCenter = 7
	}
}
