using UnityEngine;

namespace TelraTia.Voiceovers.VoiceoverResources
{
	/// <summary>
	/// A voice line: its sound, with the silence before it and after it. Its name is the key of its subtitle.
	/// </summary>
	[CreateAssetMenu(fileName = "VoiceoverResource", menuName = "ScriptableObjects/Voiceovers/Voiceover Resource")]
	public class VoiceoverResource : ScriptableObject
	{
		#region Vars
		[SerializeField]
		private AudioClip m_AudioClip;

		[SerializeField]
		private float m_DelayDuration;

		[SerializeField]
		private float m_PostPlaybackDelayDuration;
		#endregion

		#region Public properties
		/// <summary>
		/// The line's name (the asset's).
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The sound of the line.
		/// </summary>
		public AudioClip AudioClip
		{
			get { return m_AudioClip; }
		}

		/// <summary>
		/// Seconds of silence before the line.
		/// </summary>
		public float DelayDuration
		{
			get { return m_DelayDuration; }
		}

		/// <summary>
		/// The length of the line's sound.
		/// </summary>
		public float PlaybackDuration
		{
			get { return m_AudioClip != null ? m_AudioClip.length : 0f; }
		}

		/// <summary>
		/// Seconds of silence after the line.
		/// </summary>
		public float PostPlaybackDelayDuration
		{
			get { return m_PostPlaybackDelayDuration; }
		}
		#endregion
	}
}
