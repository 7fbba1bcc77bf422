// Part of the stand-in for the Unity engine: the Animator component (what an animation track is bound to).
namespace UnityEngine
{
	/// <summary>
	/// The component that animates its object; a Timeline animation track sets the values of its object. Its object's
	/// clips play through the object's Animation here, so its current state is the clip that Animation plays.
	/// </summary>
	public class Animator : Behaviour
	{
		#region Properties

		/// <summary>The controller of the animator's states.</summary>
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		#endregion

		#region Public API

		/// <summary>The current state of the layer: the clip the object's Animation plays (time 0 when none plays).</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Animation animation = GetComponent<Animation>();
			AnimationState state = animation != null ? animation.Playing : null;
			float normalizedTime = state != null && state.length > 0f ? state.time / state.length : 0f;
			return new AnimatorStateInfo(normalizedTime);
		}

		#endregion
	}
}
