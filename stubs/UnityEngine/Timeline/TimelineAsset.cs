// Part of the stand-in for the Unity engine: a timeline, the asset a director plays.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// A timeline: tracks of clips. It lasts until the end of its last clip.
	/// </summary>
	public class TimelineAsset : PlayableAsset
	{
		#region Fields

		private readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();

		#endregion

		#region Properties

		/// <summary>The end of the last clip, in seconds.</summary>
		public override double duration
		{
			get
			{
				double end = 0d;
				foreach (TrackAsset track in m_Tracks)
				{
					end = Math.Max(end, track.End);
				}
				return end;
			}
		}

		#endregion

		#region Public API

		/// <summary>The director builds the timeline's playables from its tracks.</summary>
		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			return new Playable();
		}

		/// <summary>Adds a new track of type <typeparamref name="T"/>.</summary>
		public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset
		{
			T track = CreateInstance<T>();
			track.name = name;
			m_Tracks.Add(track);
			return track;
		}

		/// <summary>The timeline's tracks.</summary>
		public IEnumerable<TrackAsset> GetOutputTracks()
		{
			return m_Tracks;
		}

		#endregion
	}
}
