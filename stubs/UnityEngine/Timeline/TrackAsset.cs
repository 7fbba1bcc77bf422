// Part of the stand-in for the Unity engine: a track of a timeline, holding clips.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// A track of a timeline: its clips, and the mixer the director makes for it.
	/// </summary>
	public abstract class TrackAsset : PlayableAsset
	{
		#region Constants

		/// <summary>The length Unity gives a new clip whose asset has no length of its own.</summary>
		private const double DEFAULT_CLIP_DURATION = 5d;

		#endregion

		#region Fields

		private readonly List<TimelineClip> m_Clips = new List<TimelineClip>();

		#endregion

		#region Public API

		/// <summary>Makes the track's mixer; the director calls it when it builds its graph.</summary>
		public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
		{
			return new Playable();
		}

		/// <summary>A track makes no playable of its own: its mixer and clips do.</summary>
		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			return new Playable();
		}

		/// <summary>The track's clips.</summary>
		public IEnumerable<TimelineClip> GetClips()
		{
			return m_Clips;
		}

		/// <summary>Adds a clip of a new <typeparamref name="T"/> asset after the track's last clip.</summary>
		public TimelineClip CreateClip<T>() where T : PlayableAsset
		{
			return AddClip(CreateInstance<T>());
		}

		#endregion

		#region Internal

		/// <summary>Adds a clip of the asset after the last clip, as long as the asset (or 5 s when unbounded).</summary>
		internal TimelineClip AddClip(PlayableAsset asset)
		{
			TimelineClip clip = new TimelineClip(asset);
			double length = asset.duration;
			clip.duration = length > 0d && !double.IsInfinity(length) ? length : DEFAULT_CLIP_DURATION;
			clip.start = m_Clips.Count > 0 ? m_Clips[m_Clips.Count - 1].end : 0d;
			m_Clips.Add(clip);
			return clip;
		}

		/// <summary>The end of the track's last clip.</summary>
		internal double End
		{
			get
			{
				double end = 0d;
				foreach (TimelineClip clip in m_Clips)
				{
					end = Math.Max(end, clip.end);
				}
				return end;
			}
		}

		#endregion
	}
}
