// Part of the stand-in for the Unity engine: the Animator component (what an animation track is bound to).
namespace UnityEngine
{
	/// <summary>
	/// The component that animates its object; a Timeline animation track sets the values of its object.
	/// </summary>
	public class Animator : Behaviour
	{
		/// <summary>The controller of the animator's states.</summary>
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
	}
}
