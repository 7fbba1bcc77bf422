// Part of the stand-in for the Unity engine: plays a clip (it keeps what plays and for how long; nothing is heard).
namespace UnityEngine
{
	/// <summary>
	/// Plays its clip: once played, it plays for the clip's length in real (unscaled) time, or until stopped when it
	/// loops. A paused source keeps its place.
	/// </summary>
	public class AudioSource : Behaviour
	{
		#region Fields

		private bool m_Playing;
		private bool m_Paused;
		private float m_Time;

		#endregion

		#region Properties

		/// <summary>The clip played.</summary>
		public AudioClip clip { get; set; }

		/// <summary>Does the clip start again at its end?</summary>
		public bool loop { get; set; }

		/// <summary>The volume, 0 to 1.</summary>
		public float volume { get; set; } = 1f;

		/// <summary>Is the clip playing (not paused)?</summary>
		public bool isPlaying
		{
			get { return m_Playing && !m_Paused; }
		}

		#endregion

		#region Public API

		/// <summary>Plays the clip from its start; nothing plays without a clip.</summary>
		public void Play()
		{
			m_Playing = clip != null;
			m_Paused = false;
			m_Time = 0f;
		}

		/// <summary>Stops playing.</summary>
		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
		}

		/// <summary>Pauses, keeping the place in the clip.</summary>
		public void Pause()
		{
			m_Paused = m_Playing;
		}

		/// <summary>Goes on from where it was paused.</summary>
		public void UnPause()
		{
			m_Paused = false;
		}

		#endregion

		#region Engine

		/// <summary>The engine steps it each frame.</summary>
		internal override bool Ticks
		{
			get { return true; }
		}

		/// <summary>Advances the place in the clip; a clip that does not loop stops at its end.</summary>
		internal override void EngineUpdate()
		{
			if (!isPlaying)
			{
				return;
			}
			m_Time += Time.unscaledDeltaTime;
			if (m_Time >= clip.length)
			{
				if (loop && clip.length > 0f)
				{
					m_Time %= clip.length;
				}
				else if (!loop)
				{
					Stop();
				}
			}
		}

		#endregion
	}
}
