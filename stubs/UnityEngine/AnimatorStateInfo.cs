// Part of the stand-in for the Unity engine: what an Animator tells of its current state.
namespace UnityEngine
{
	/// <summary>The state an Animator's layer is in.</summary>
	public struct AnimatorStateInfo
	{
		#region Constructors

		internal AnimatorStateInfo(float normalizedTime)
		{
			this.normalizedTime = normalizedTime;
		}

		#endregion

		#region Properties

		/// <summary>The state's time in loops of its clip: its integer part the loops done, its fraction the progress in the current loop.</summary>
		public float normalizedTime { get; private set; }

		#endregion
	}
}
