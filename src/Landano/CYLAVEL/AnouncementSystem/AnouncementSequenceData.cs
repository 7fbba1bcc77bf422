/*
 * Asset holding an announcement's ordered lines. Each line has an optional voiceover, an emotion
 * that selects the speaker sprite, and a pause. The player loads the asset by name and steps
 * through m_Lines in order.
 */
using TelraTia.Voiceovers.VoiceoverResources;
using Landano.CYLAVEL.GameEvents;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;


namespace Landano.CYLAVEL.AnouncementSystem
{
	[CreateAssetMenu(fileName = "AnouncementSequenceData", menuName = "ScriptableObjects/CYLAVEL/AnouncementSequenceData")]
	public class AnouncementSequenceData : ScriptableObject
	{
		public enum eEmotion
		{
			HAPPY,
			ANGRY,
			NEUTRAL,
			SURPRISED
		}


		[System.Serializable]
		public class SequenceLineData
		{
			public VoiceoverResource m_VoiceOver;
			public eEmotion m_Emotion;
			[Tooltip("Use this to delay the next line after the VO has played. If no VO is specified, this will be the duration of the pause.")]
			public float m_DelayAfterVO = 0.5f;
			public bool m_FinishAutomatically = true;

			public string GetLineText()
			{
				if (m_VoiceOver != null)
				{
					// The voiceover asset's name is used as the localization key for the subtitle
					// text.
					return LocalizationManager.Instance.GetLocalizedString(m_VoiceOver.name);
				}
				return string.Empty;
			}

			/// <summary>
			/// Sums the voiceover's lead-in, playback and trailing delays; m_DelayAfterVO is not
			/// included, and a line without a voiceover counts as 0.
			/// </summary>
			public float Duration
			{
				get
				{
					if (m_VoiceOver == null)
						return 0.0f;

					return (m_VoiceOver.DelayDuration + m_VoiceOver.PlaybackDuration + m_VoiceOver.PostPlaybackDelayDuration);
				}
			}
		}

		public List<SequenceLineData> m_Lines = new List<SequenceLineData>();
		public bool m_EnableSubtitles = true;

		/// <summary>
		/// Adds up the line durations, e.g. lines of 2.5 and 1.0 seconds give 3.5; an empty list
		/// gives 0.
		/// </summary>
		public float Duration
		{
			get
			{
				float duration = 0.0f;
				foreach (var line in m_Lines)
				{
					duration += line.Duration;
				}

				return duration;
			}
		}
	}
}
