// Part of the stand-in for the Unity engine: what a playable is told about the frame being evaluated.
namespace UnityEngine.Playables
{
	/// <summary>
	/// Information about the frame a playable is evaluated in.
	/// </summary>
	public struct FrameData
	{
	}
}
