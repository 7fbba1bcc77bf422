// Part of the stand-in for the Unity engine: the component that plays a timeline.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
	/// <summary>
	/// Plays a playable asset: once played, its time advances by the scaled frame time after Update; the clips of a
	/// timeline start as the time enters them and its animation tracks set their bound objects' values; after the
	/// asset's duration the director stops and raises <see cref="stopped"/>.
	/// </summary>
	public class PlayableDirector : Behaviour
	{
		#region Fields

		private PlayableAsset m_PlayableAsset;
		private double m_Time;
		private double m_InitialTime;
		private bool m_IsPlaying;
		private double m_Speed = 1d;
		private readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
		private readonly List<TimelineClip> m_Clips = new List<TimelineClip>();
		private readonly List<Playable> m_ClipPlayables = new List<Playable>();
		private readonly List<bool> m_ClipsStarted = new List<bool>();

		#endregion

		#region Events

		/// <summary>Raised when the director stops, by Stop or at the end of its asset.</summary>
		public event Action<PlayableDirector> stopped;

		#endregion

		#region Properties

		/// <summary>The asset played.</summary>
		public PlayableAsset playableAsset
		{
			get { return m_PlayableAsset; }
			set { m_PlayableAsset = value; }
		}

		/// <summary>The current time, in seconds.</summary>
		public double time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		/// <summary>The time Play starts from.</summary>
		public double initialTime
		{
			get { return m_InitialTime; }
			set { m_InitialTime = value; }
		}

		/// <summary>The duration of the asset, in seconds (0 without one).</summary>
		public double duration
		{
			get { return m_PlayableAsset != null ? m_PlayableAsset.duration : 0d; }
		}

		/// <summary>The graph built by Play, through which the speed is set.</summary>
		public PlayableGraph playableGraph
		{
			get { return new PlayableGraph(this); }
		}

		#endregion

		#region Public API

		/// <summary>Builds the asset's playables and plays from the initial time; does nothing while playing.</summary>
		public void Play()
		{
			if (m_PlayableAsset == null || m_IsPlaying)
			{
				return;
			}
			BuildGraph();
			m_Time = m_InitialTime;
			m_Speed = 1d;
			m_IsPlaying = true;
			Process(m_Time, m_Time);
		}

		/// <summary>Stops playing, drops the playables, goes back to the initial time and raises <see cref="stopped"/>.</summary>
		/// <summary>Plays the given asset.</summary>
		public void Play(PlayableAsset asset)
		{
			m_PlayableAsset = asset;
			Play();
		}

		public void Stop()
		{
			if (!m_IsPlaying)
			{
				return;
			}
			m_IsPlaying = false;
			m_Clips.Clear();
			m_ClipPlayables.Clear();
			m_ClipsStarted.Clear();
			m_Time = m_InitialTime;
			stopped?.Invoke(this);
		}

		/// <summary>Sets the animated values to what they are at the current time, without playing.</summary>
		public void Evaluate()
		{
			SampleAnimationTracks(m_Time);
		}

		/// <summary>The object a track (or other key) of the asset is bound to, or null.</summary>
		public Object GetGenericBinding(Object key)
		{
			Object value;
			return key != null && m_Bindings.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>Binds a track (or other key) of the asset to an object of the scene.</summary>
		public void SetGenericBinding(Object key, Object value)
		{
			m_Bindings[key] = value;
		}

		#endregion

		#region Engine

		/// <summary>The speed the time advances at, set through the root playable; 1 on each Play.</summary>
		internal double Speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		/// <summary>The engine steps it each frame.</summary>
		internal override bool Ticks
		{
			get { return true; }
		}

		/// <summary>Advances the time by the scaled frame time and stops at the end of the asset.</summary>
		internal override void EngineUpdate()
		{
			if (!m_IsPlaying)
			{
				return;
			}
			double previous = m_Time;
			double end = duration;
			m_Time = Math.Max(0d, Math.Min(m_Time + Time.deltaTime * m_Speed, end));
			Process(previous, m_Time);
			if (m_Speed >= 0d ? m_Time >= end : m_Time <= 0d)
			{
				Stop();
			}
		}

		#endregion

		#region Graph

		/// <summary>Makes each track's mixer and each clip's playable, as Unity's graph builder does.</summary>
		private void BuildGraph()
		{
			m_Clips.Clear();
			m_ClipPlayables.Clear();
			m_ClipsStarted.Clear();
			TimelineAsset timeline = m_PlayableAsset as TimelineAsset;
			if (timeline == null)
			{
				return;
			}
			PlayableGraph graph = new PlayableGraph();
			foreach (TrackAsset track in timeline.GetOutputTracks())
			{
				List<TimelineClip> clips = new List<TimelineClip>(track.GetClips());
				track.CreateTrackMixer(graph, gameObject, clips.Count);
				foreach (TimelineClip clip in clips)
				{
					PlayableAsset asset = clip.asset as PlayableAsset;
					m_Clips.Add(clip);
					m_ClipPlayables.Add(asset != null ? asset.CreatePlayable(graph, gameObject) : new Playable());
					m_ClipsStarted.Add(false);
				}
			}
		}

		/// <summary>Starts the clips the time entered (or passed over) since <paramref name="previous"/> and samples the animation.</summary>
		private void Process(double previous, double now)
		{
			for (int i = 0; i < m_Clips.Count; i++)
			{
				TimelineClip clip = m_Clips[i];
				bool entered = clip.start <= now && previous < clip.end;
				if (entered && !m_ClipsStarted[i])
				{
					m_ClipsStarted[i] = true;
					PlayableBehaviour behaviour = m_ClipPlayables[i].Behaviour;
					if (behaviour != null)
					{
						behaviour.OnBehaviourPlay(m_ClipPlayables[i], new FrameData());
					}
				}
				if (m_ClipsStarted[i] && (now >= clip.end || now < clip.start))
				{
					m_ClipsStarted[i] = false;
				}
			}
			SampleAnimationTracks(now);
		}

		/// <summary>Sets the values the animation tracks animate on their bound objects, at the given time.</summary>
		private void SampleAnimationTracks(double at)
		{
			TimelineAsset timeline = m_PlayableAsset as TimelineAsset;
			if (timeline == null)
			{
				return;
			}
			foreach (TrackAsset track in timeline.GetOutputTracks())
			{
				AnimationTrack animationTrack = track as AnimationTrack;
				if (animationTrack != null)
				{
					animationTrack.Sample(GetGenericBinding(animationTrack), at);
				}
			}
		}

		#endregion
	}
}
