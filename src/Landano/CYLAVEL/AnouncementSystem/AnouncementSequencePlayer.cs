/*
 * Plays an announcement sequence. An AnouncementEvent loads the data and starts it, moving the
 * visuals to the GUI camera, playing the intro timeline and hiding the menu UI. Each line plays
 * its voiceover, shows its text and emotion sprite, then announces itself with a line event.
 * OnLinefinished, called by the per-frame line timer, by a listener through the line event, or by
 * a forced end, fades out and plays the next line. After the last line it plays the outro
 * timeline, and OnOutroSequenceFinished must run afterwards to restore the UI and invoke the
 * completion callback.
 */
using TelraTia.Voiceovers;
using TelraTia.Voiceovers.VoiceoverResources;
using Landano.CYLAVEL.GameEvents;
using Landano.Timeline.AnimationHelpers;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using Landano.CYLAVEL._CommonUI.LandanoMainMenu;
using Landano.CYLAVEL.MainMenu;

namespace Landano.CYLAVEL.AnouncementSystem
{
	public class AnouncementSequencePlayer : MonoBehaviour
	{
		/// <summary>
		/// Maps each emotion to the sprite name passed to SwitchSprite; every value of the emotion
		/// enum has an entry, so the lookup in PlayCurrentLine finds one.
		/// </summary>
		private static readonly Dictionary<AnouncementSequenceData.eEmotion, string> EMOTION_TO_SPRITE_NAME = new Dictionary<AnouncementSequenceData.eEmotion, string>()
		{
			{ AnouncementSequenceData.eEmotion.HAPPY, "BG_Happy" },
			{ AnouncementSequenceData.eEmotion.NEUTRAL, "BG_Neutral" },
			{ AnouncementSequenceData.eEmotion.ANGRY, "BG_Angry" },
			{ AnouncementSequenceData.eEmotion.SURPRISED, "BG_Surprised" }
		};

		#region Fields
		private const string SEQUENCE_RESOURCE_PATH_PREFIX = "Anouncements/";

		private const float FADE_DURATION = 0.3f;
		private const float MIN_ALPHA = 0.0f;
		private const float CHARACTER_TRANSITION_TIME = 0.5f;
		private const float CHARACTER_SCALING = 0.2f;
		private const int CHARACTER_SCALING_VIBRATO = 7;

		[SerializeField] private AnouncementSequenceData m_SequenceData = null;
		[SerializeField] private MainMenuContext m_MainMenuContext;
		[SerializeField] private GameObject m_VisualAnchor = null;
		[SerializeField] private GameObject m_SubtitleAnchor = null;
		[SerializeField] private LandanoSprite m_AnouncerSprite = null;
		[SerializeField] private TextMesh m_TextMesh = null;
		[SerializeField] private TimelineFade m_Fade = null;
		[SerializeField] private CharacterRoomController[] m_CharacterRoomControllers = null;
		[SerializeField] private CharacterBuyButtonVisualManager m_BuyButtonVisualManager = null;
		[SerializeField] private PlayableDirector m_IntroTimeline;
		[SerializeField] private PlayableDirector m_OutroTimeline;

		[SerializeField] private MainMenuScroller m_MenuScroller = null;
		/// <summary>
		/// Set from m_MenuScroller in Awake. It is added to the allowed touches when an event asks
		/// to disable other touches, and removed again when the sequence finishes or is forced to
		/// end.
		/// </summary>
		private TouchHandler m_MenuScrollerTouchHandler = null;

		private int m_CurrentLineIndex = 0;
		private Timer m_SequenceLineTimer = null;

		public Action OnSequenceDone { get; set; }

		private bool m_HideCrateStateBubbles = false;
		/// <summary>
		/// Lets Start hide the visuals only when no sequence began before Start ran; the event
		/// handler is registered in Awake, so a sequence can begin first, and StartSequence clears
		/// this flag.
		/// </summary>
		private bool m_ShouldDeactivateOnStart = true;
		#endregion

		#region Methods

		#region Unity Methods
		private void Awake()
		{
			GameEventDispatcher.AddEventHandler<AnouncementEvent>(HandleEvent);

			if (m_MenuScroller != null)
				m_MenuScrollerTouchHandler = m_MenuScroller.MenuTouchHandler;
		}

		private void Start()
		{
			// The other text meshes under m_TextMesh are registered with the fade so they fade
			// together with it; m_TextMesh itself is skipped.
			var allTMs = m_TextMesh.transform.GetComponentsInChildren<TextMesh>();
			foreach (var tm in allTMs)
			{
				if (tm != m_TextMesh)
					m_Fade.AddTextMesh(tm);
			}

			if (m_ShouldDeactivateOnStart)
				m_VisualAnchor.SetActive(false);
		}

		private void OnDestroy()
		{
			GameEventDispatcher.RemoveEventHandler<AnouncementEvent>(HandleEvent);
		}

		private void Update()
		{
			// The line timer only advances here, so automatic lines finish only while this
			// component keeps updating.
			if (m_SequenceLineTimer != null)
				m_SequenceLineTimer.Update();
		}
		#endregion


		public void AssignSequenceData(AnouncementSequenceData sequenceData)
		{
			m_SequenceData = sequenceData;

			if (m_SequenceData == null)
				 DCDebudge.LogError("CYLAVEL.Menu", "The sequence data is null.");
		}

		[ContextMenu("Start Sequence")]
		public void StartSequence(bool hideCrateStateBubbles)
		{
			GameEventDispatcher.DispatchEvent(new AnouncementSequenceEvent
			{
				Key = m_SequenceData.name,
				TotalSequenceDuration = m_SequenceData.Duration
			});

			SetPosition();

			m_HideCrateStateBubbles = hideCrateStateBubbles;

			m_ShouldDeactivateOnStart = false;
			m_CurrentLineIndex = 0;
			m_VisualAnchor.SetActive(true);

			if (m_SequenceData.m_EnableSubtitles)
				m_SubtitleAnchor.SetActive(true);
			else
				m_SubtitleAnchor.SetActive(false);

			m_IntroTimeline.Play();

			// With alpha at 1, PlayCurrentLine skips the fade-in and punch for the first line and
			// sends its line event at once.
			m_Fade.Alpha = 1.0f;

			if (m_HideCrateStateBubbles)
			{
				foreach (var cRC in m_CharacterRoomControllers)
				{
					cRC.HideStateBubble();
				}

				m_BuyButtonVisualManager.HideButtons();
			}

			m_MainMenuContext.HideUI();

			PlayCurrentLine();
		}

		/// <summary>
		/// Reverses what StartSequence hid. Buy buttons stay hidden while the menu is in its
		/// leaving state, and OnSequenceDone is invoked last.
		/// </summary>
		public void OnOutroSequenceFinished()
		{
			m_VisualAnchor.SetActive(false);
			if (m_HideCrateStateBubbles)
			{
				foreach (var cRC in m_CharacterRoomControllers)
				{
					cRC.ShowStateBubble();
				}

				if (!(m_MainMenuContext.CurrentState is MainMenuLeavingState))
					m_BuyButtonVisualManager.ShowButtons();
			}

			m_MainMenuContext.ShowUI();

			if (OnSequenceDone != null)
				OnSequenceDone.Invoke();
		}

		private void PlayCurrentLine()
		{
			var line = m_SequenceData.m_Lines[m_CurrentLineIndex];
			// The timer length is the pause plus the voiceover's three durations, e.g. 0.5 + 0.2 +
			// 3.0 + 0.3 = 4.0 seconds; without a voiceover it is only the pause.
			var lineDuration = line.m_DelayAfterVO;

			if (line.m_VoiceOver != null)
			{
				lineDuration += line.m_VoiceOver.DelayDuration + line.m_VoiceOver.PlaybackDuration + line.m_VoiceOver.PostPlaybackDelayDuration;
				SingletonComponent<VoiceoverManager>.Instance.Play(line.m_VoiceOver);
			}

			// With no timer, the line waits until someone invokes TriggerNextLineAction from the
			// line event.
			if (line.m_FinishAutomatically)
			{
				m_SequenceLineTimer = new Timer(lineDuration);
				m_SequenceLineTimer.m_OnDone = OnLinefinished;
				m_SequenceLineTimer.Start();
			}

			m_TextMesh.text = line.GetLineText();
			m_AnouncerSprite.SwitchSprite(EMOTION_TO_SPRITE_NAME[line.m_Emotion]);

			// Between lines the fade-out leaves alpha at 0, so the text fades back in and the
			// sprite punches before OnCurrentLineShown runs.
			if (m_Fade.Alpha == 0.0f)
			{
				DOTween.To(() => { return m_Fade.Alpha; }, (x) => { m_Fade.Alpha = x; }, 1.0f, FADE_DURATION);
				m_AnouncerSprite.transform.DOPunchScale(CHARACTER_SCALING * Vector3.one, CHARACTER_TRANSITION_TIME, CHARACTER_SCALING_VIBRATO, 0.0f).OnComplete(OnCurrentLineShown);
			}
			else
			{
				OnCurrentLineShown();
			}
		}

		private void OnCurrentLineShown()
		{
			var line = m_SequenceData.m_Lines[m_CurrentLineIndex];

			GameEventDispatcher.DispatchEvent(new AnouncementLinePlayedEvent
			{
				Key = line.m_VoiceOver != null ? line.m_VoiceOver.Name : string.Empty,
				TriggerNextLineAction = OnLinefinished,
				LineDuration = line.Duration,
				TotalSequenceDuration = m_SequenceData.Duration
			});
		}

		private void OnLinefinished()
		{
			// Past the last line this starts the outro instead of fading out toward the next line.
			++m_CurrentLineIndex;
			if (m_CurrentLineIndex < m_SequenceData.m_Lines.Count)
			{
				DOTween.To(() => { return m_Fade.Alpha; }, (x) => { m_Fade.Alpha = x; }, MIN_ALPHA, FADE_DURATION).OnComplete(PlayCurrentLine);
			}
			else
			{
				OnSequenceFinished();
			}
		}

		private void ForceSequenceEnd()
		{
			if (m_SequenceData != null)
			{
				// Setting the index to Count sends OnLinefinished into its finishing branch.
				// Dropping the timer stops Update from firing a pending line a second time.
				m_CurrentLineIndex = m_SequenceData.m_Lines.Count;
				m_SequenceLineTimer = null;
				OnLinefinished();
			}

			if (m_MenuScrollerTouchHandler != null)
				SingletonComponent<TouchManager>.Instance.RemoveFromAllowableTouches(m_MenuScrollerTouchHandler);
		}

		private void OnSequenceFinished()
		{
			m_OutroTimeline.Play();

			if (m_MenuScrollerTouchHandler != null)
				SingletonComponent<TouchManager>.Instance.RemoveFromAllowableTouches(m_MenuScrollerTouchHandler);
		}


		#region Event Handling
		private void HandleEvent(AnouncementEvent eventData)
		{
			if (eventData.HideCurrentAnouncement)
			{
				ForceSequenceEnd();
			}
			else
			{
				// Resources.Load returns null for an unknown key, so such an event has no effect.
				var data = Resources.Load<AnouncementSequenceData>(SEQUENCE_RESOURCE_PATH_PREFIX + eventData.Key);
				if (data != null)
				{
					if (eventData.DisableOtherTouches)
						SingletonComponent<TouchManager>.Instance.AddToAllowableTouches(m_MenuScrollerTouchHandler);

					// Replaces any earlier callback, even when the new one is null.
					OnSequenceDone = eventData.OnFinished;

					if (m_MainMenuContext != null && eventData.TargetContextState != null)
					{
						m_MainMenuContext.SetCurrentState(eventData.TargetContextState);
					}

					AssignSequenceData(data);
					StartSequence(eventData.HideCrateStateBubbles);
				}
			}
		}
		#endregion


		private void SetPosition()
		{
			// Centres the player on the GUI camera in x and y while keeping its own z.
			var cam = CameraManager.Instance.GUICamera;
			Vector3 pos = cam.transform.position;
			pos.z = transform.position.z;
			transform.position = pos;
		}
		#endregion
	}
}
