// Part of the stand-in for the Unity engine: a Timeline track that animates the object it is bound to.
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// A track of animation clips, bound to an Animator: as the director's time moves, each clip it has reached sets
	/// the values its curves animate on the Animator's object, holding its last values after its end.
	/// </summary>
	[TrackBindingType(typeof(Animator))]
	public class AnimationTrack : TrackAsset
	{
		#region Public API

		/// <summary>Adds a clip playing the animation clip after the track's last clip.</summary>
		public TimelineClip CreateClip(AnimationClip clip)
		{
			AnimationPlayableAsset asset = CreateInstance<AnimationPlayableAsset>();
			asset.clip = clip;
			return AddClip(asset);
		}

		#endregion

		#region Internal

		/// <summary>Sets the animated values on the bound object at the director's time.</summary>
		internal void Sample(Object binding, double time)
		{
			Component component = binding as Component;
			GameObject target = component != null ? component.gameObject : binding as GameObject;
			if (target == null)
			{
				return;
			}
			foreach (TimelineClip clip in GetClips())
			{
				AnimationPlayableAsset asset = clip.asset as AnimationPlayableAsset;
				if (asset != null && asset.clip != null && time >= clip.start)
				{
					asset.clip.SampleAnimation(target, (float)(Math.Min(time, clip.end) - clip.start));
				}
			}
		}

		#endregion
	}
}
