// Part of the stand-in for the Unity engine: whether a director plays.
namespace UnityEngine.Playables
{
	/// <summary>The play state of a director.</summary>
	public enum PlayState
	{
		Paused,
		Playing
	}
}
