// Part of the stand-in for the Unity engine: base class of the built-in yield instructions.
namespace UnityEngine
{
	/// <summary>Base class for all yield instructions understood by the coroutine scheduler.</summary>
	public class YieldInstruction
	{
	}
}
