// Part of the stand-in for the Unity engine: what a camera clears before it draws (nothing is drawn).
namespace UnityEngine
{
	/// <summary>
	/// What a camera clears before it draws.
	/// </summary>
	public enum CameraClearFlags
	{
		/// <summary>The default: the sky behind everything.</summary>
		Skybox = 1,
		/// <summary>Only the depth, so what was drawn before stays behind.</summary>
		Depth = 3
	}
}
