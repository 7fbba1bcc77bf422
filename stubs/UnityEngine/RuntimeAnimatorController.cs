// Part of the stand-in for the Unity engine: an animator's controller asset (its states are not played here).
namespace UnityEngine
{
	/// <summary>The asset of an animator's states and transitions.</summary>
	public class RuntimeAnimatorController : Object
	{
	}
}
