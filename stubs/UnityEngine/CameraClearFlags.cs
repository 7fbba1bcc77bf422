// Part of the stand-in for the Unity engine: what a camera clears before it draws (nothing is drawn).
namespace UnityEngine
{
	/// <summary>What a camera clears before it draws.</summary>
	public enum CameraClearFlags
	{
		/// <summary>Clears to the skybox: a camera's default.</summary>
		Skybox = 1,

		/// <summary>Clears the depth only, drawing over what is below.</summary>
		Depth = 3
	}
}
