// Part of the stand-in for the Unity engine: the script side of a playable.
using System;

namespace UnityEngine.Playables
{
	/// <summary>
	/// The logic of a script playable; the director calls it as its time moves.
	/// </summary>
	[Serializable]
	public abstract class PlayableBehaviour
	{
		#region Callbacks

		/// <summary>Called when the playable starts playing: for a Timeline clip, when the director's time enters the clip.</summary>
		public virtual void OnBehaviourPlay(Playable playable, FrameData info)
		{
		}

		#endregion

		#region Internal

		/// <summary>A copy of the behaviour, as Unity makes from a clip's template.</summary>
		internal PlayableBehaviour CloneBehaviour()
		{
			return (PlayableBehaviour)MemberwiseClone();
		}

		#endregion
	}
}
