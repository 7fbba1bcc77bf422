// Part of the stand-in for the Unity engine: coordinate space for Translate and Rotate.
namespace UnityEngine
{
	/// <summary>The coordinate space in which to operate.</summary>
	public enum Space
	{
		/// <summary>World coordinates.</summary>
		World = 0,

		/// <summary>Local coordinates of the transform.</summary>
		Self = 1
	}
}
