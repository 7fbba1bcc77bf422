using System;
using System.Collections;
using TelraTia.Settings.Configurations;
using TelraTia.Voiceovers.VoiceoverResources;
using UnityEngine;

namespace TelraTia.Voiceovers
{
	/// <summary>
	/// Plays voice lines one at a time: a new line cuts the one playing. A line plays its sound after its delay, unless
	/// voice-overs are turned off, and is over once the silence after it has passed too.
	/// </summary>
	public class VoiceoverManager : SingletonComponent<VoiceoverManager>
	{
		#region Vars
		private AudioSource m_AudioSource;

		/// <summary>
		/// The line playing, until it is over.
		/// </summary>
		private Coroutine m_Playing;
		#endregion

		#region Public Methods
		/// <summary>
		/// Plays the line; <paramref name="onCompleted"/> is called once it is over (not when a later line cuts it).
		/// </summary>
		public void Play(VoiceoverResource voiceover, Action onCompleted = null)
		{
			if (m_Playing != null)
			{
				StopCoroutine(m_Playing);
				m_AudioSource.Stop();
			}
			m_Playing = StartCoroutine(PlayLine(voiceover, onCompleted));
		}
		#endregion

		#region Protected Methods
		protected override void Initialize()
		{
			base.Initialize();
			m_AudioSource = gameObject.AddComponent<AudioSource>();
		}
		#endregion

		#region Private Methods
		private IEnumerator PlayLine(VoiceoverResource voiceover, Action onCompleted)
		{
			yield return new WaitForSeconds(voiceover.DelayDuration);
			if (UserPreferences.VoiceoversEnabled)
			{
				m_AudioSource.clip = voiceover.AudioClip;
				m_AudioSource.Play();
			}
			yield return new WaitForSeconds(voiceover.PlaybackDuration + voiceover.PostPlaybackDelayDuration);
			m_Playing = null;
			if (onCompleted != null)
			{
				onCompleted();
			}
		}
		#endregion
	}
}
