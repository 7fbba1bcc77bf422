// Part of the stand-in for the Unity engine: the asset of an animation track's clip.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// An animation track's clip asset: the animation clip it plays.
	/// </summary>
	public class AnimationPlayableAsset : PlayableAsset
	{
		#region Properties

		/// <summary>The animation clip played.</summary>
		public AnimationClip clip { get; set; }

		/// <summary>The length of the animation clip.</summary>
		public override double duration
		{
			get { return clip != null ? clip.length : 0d; }
		}

		#endregion

		#region Public API

		/// <summary>The director samples the clip itself (see AnimationTrack).</summary>
		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			return new Playable();
		}

		#endregion
	}
}
