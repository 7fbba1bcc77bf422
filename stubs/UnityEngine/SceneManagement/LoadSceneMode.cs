// Part of the stand-in for the Unity engine: how a scene is loaded.
namespace UnityEngine.SceneManagement
{
	/// <summary>Used when loading a scene.</summary>
	public enum LoadSceneMode
	{
		/// <summary>Closes all current loaded scenes and loads a scene.</summary>
		Single = 0,

		/// <summary>Adds the scene to the current loaded scenes.</summary>
		Additive = 1
	}
}
