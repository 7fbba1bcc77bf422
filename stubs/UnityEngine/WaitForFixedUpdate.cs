// Part of the stand-in for the Unity engine: waits until the next fixed step.
namespace UnityEngine
{
	/// <summary>Resumes the coroutine after the next FixedUpdate pass.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
