// Part of the stand-in for the Unity engine: waits until the end of the frame.
namespace UnityEngine
{
	/// <summary>Resumes the coroutine at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
