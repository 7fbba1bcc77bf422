// Part of the stand-in for the Unity engine: the (legacy) Animation component, playing named clips on its object.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Plays one of its named clips at a time on its object: after Update, the clip's time advances by the scaled frame
	/// time and speed, and the clip's values are set. At its end a clip loops (Loop, PingPong), holds its last values
	/// while still playing (ClampForever), or stops (Once, Default).
	/// </summary>
	public class Animation : Behaviour
	{
		#region Fields

		private readonly List<AnimationState> m_States = new List<AnimationState>();
		private AnimationState m_Playing;

		#endregion

		#region Properties

		/// <summary>The default clip, the one Play() plays.</summary>
		public AnimationClip clip { get; set; }

		/// <summary>The state of the clip of that name, or null.</summary>
		public AnimationState this[string name]
		{
			get { return m_States.Find(x => x.name == name); }
		}

		/// <summary>The state of the clip playing, or null.</summary>
		internal AnimationState Playing
		{
			get { return m_Playing; }
		}

		#endregion

		#region Public API

		/// <summary>Adds the clip under the name.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.RemoveAll(x => x.name == newName);
			m_States.Add(new AnimationState(clip, newName));
		}

		/// <summary>The clip of that name, or null.</summary>
		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		/// <summary>Plays the clip of that name from its start, stopping the one playing; false without such a clip.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			m_Playing = state;
			state.time = 0f;
			state.clip.SampleAnimation(gameObject, 0f);
			return true;
		}

		/// <summary>Plays the default clip from its start; false without one.</summary>
		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			if (this[clip.name] == null)
			{
				AddClip(clip, clip.name);
			}
			return Play(clip.name);
		}

		/// <summary>Stops playing.</summary>
		public void Stop()
		{
			if (m_Playing != null)
			{
				m_Playing.time = 0f;
				m_Playing = null;
			}
		}

		/// <summary>Is the clip of that name playing?</summary>
		public bool IsPlaying(string name)
		{
			return m_Playing != null && m_Playing.name == name;
		}

		#endregion

		#region Engine

		/// <summary>The engine steps it each frame.</summary>
		internal override bool Ticks
		{
			get { return true; }
		}

		/// <summary>Advances the clip playing and sets its values.</summary>
		internal override void EngineUpdate()
		{
			AnimationState state = m_Playing;
			if (state == null)
			{
				return;
			}
			float length = state.length;
			state.time += Time.deltaTime * state.speed;
			float sampleTime = state.time;
			if (state.time >= length)
			{
				switch (state.wrapMode)
				{
					case WrapMode.Loop:
						sampleTime = length > 0f ? state.time % length : 0f;
						break;
					case WrapMode.PingPong:
						sampleTime = length > 0f ? length - Mathf.Abs(state.time % (2f * length) - length) : 0f;
						break;
					case WrapMode.ClampForever:
						sampleTime = length;
						break;
					default:
						sampleTime = length;
						Stop();
						break;
				}
			}
			state.clip.SampleAnimation(gameObject, sampleTime);
		}

		#endregion
	}
}
