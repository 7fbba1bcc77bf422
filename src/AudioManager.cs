using System.Collections.Generic;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using TelraTia.Settings.Configurations;
using UnityEngine;

/// <summary>
/// Plays the game's sounds for the audio events it is sent: one music at a time, sound effects (some of them looping
/// until stopped) and voice lines. Each sound is the clip named after its event's key. The player's settings are
/// honoured: effects and voice lines do not start while turned off, and the music and running loops are silent while
/// theirs are.
/// </summary>
public class AudioManager : SingletonComponent<AudioManager>
{
	#region Constants
	/// <summary>
	/// Stops the effect of the event's SFXToCancel.
	/// </summary>
	private const string STOP_SFX_EVENT = "STOP_SFX_EVENT";

	/// <summary>
	/// Stops the looping effect of the event's SFXToCancel.
	/// </summary>
	private const string STOP_LOOPING_SFX_EVENT = "STOP_LOOPING_SFX_EVENT";

	/// <summary>
	/// Stops the music.
	/// </summary>
	private const string STOP_MUSIC_EVENT = "STOP_MUSIC_EVENT";

	/// <summary>
	/// Seconds a music stop asked to fade takes.
	/// </summary>
	private const float MUSIC_FADE_DURATION = 1f;
	#endregion

	#region Vars
	/// <summary>
	/// The game's sounds, each named after the key of the event that plays it.
	/// </summary>
	[SerializeField]
	private List<AudioClip> m_Clips = new List<AudioClip>();

	/// <summary>
	/// The keys of the effects that loop until they are stopped.
	/// </summary>
	[SerializeField]
	private List<string> m_LoopingSFX = new List<string>();

	[SerializeField]
	private float m_MusicVolume = 1f;

	[SerializeField]
	private float m_SFXVolume = 1f;

	private AudioSource m_MusicSource;
	private AudioSource m_VOSource;
	private readonly List<AudioSource> m_SFXSources = new List<AudioSource>();

	/// <summary>
	/// The looping effects paused by PauseAllLoopingSFX.
	/// </summary>
	private readonly List<AudioSource> m_PausedSFX = new List<AudioSource>();

	/// <summary>
	/// Seconds left of the music's fade-out; 0 when not fading.
	/// </summary>
	private float m_MusicFadeTimeLeft;
	#endregion

	#region Public properties
	/// <summary>
	/// The level of the music, 0 to 1; ResetVolume applies it.
	/// </summary>
	public float MusicVolume
	{
		get { return m_MusicVolume; }
		set { m_MusicVolume = value; }
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Applies the levels and the player's settings to what plays.
	/// </summary>
	public void ResetVolume()
	{
		float fade = m_MusicFadeTimeLeft > 0f ? m_MusicFadeTimeLeft / MUSIC_FADE_DURATION : 1f;
		m_MusicSource.volume = UserPreferences.MusicEnabled ? m_MusicVolume * fade : 0f;
		m_VOSource.volume = UserPreferences.VoiceoversEnabled ? 1f : 0f;
		foreach (AudioSource source in m_SFXSources)
		{
			source.volume = UserPreferences.SoundEffectsEnabled ? m_SFXVolume : 0f;
		}
	}

	/// <summary>
	/// Plays the clip as a sound effect.
	/// </summary>
	public void PlaySFX(AudioClip clip)
	{
		PlaySFX(clip, false);
	}

	/// <summary>
	/// Plays the sound effect of the key.
	/// </summary>
	public void PlaySFX(string key)
	{
		AudioClip clip = GetClip(key);
		if (clip != null)
		{
			PlaySFX(clip, m_LoopingSFX.Contains(key));
		}
	}

	/// <summary>
	/// Pauses the looping effects that play.
	/// </summary>
	public void PauseAllLoopingSFX()
	{
		foreach (AudioSource source in m_SFXSources)
		{
			if (source.loop && source.isPlaying)
			{
				source.Pause();
				m_PausedSFX.Add(source);
			}
		}
	}

	/// <summary>
	/// Resumes the looping effects PauseAllLoopingSFX paused.
	/// </summary>
	public void ResumeAllLoopingSFX()
	{
		foreach (AudioSource source in m_PausedSFX)
		{
			source.UnPause();
		}
		m_PausedSFX.Clear();
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Makes the sources and starts listening to the audio events.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		m_MusicSource = gameObject.AddComponent<AudioSource>();
		m_MusicSource.loop = true;
		m_VOSource = gameObject.AddComponent<AudioSource>();
		ResetVolume();
		GameEventDispatcher.AddEventHandler<SFXAudioEvent>(HandleSFXEvent);
		GameEventDispatcher.AddEventHandler<MusicAudioEvent>(HandleMusicEvent);
		GameEventDispatcher.AddEventHandler<VOAudioEvent>(HandleVOEvent);
	}

	protected override void OnDestroy()
	{
		GameEventDispatcher.RemoveEventHandler<SFXAudioEvent>(HandleSFXEvent);
		GameEventDispatcher.RemoveEventHandler<MusicAudioEvent>(HandleMusicEvent);
		GameEventDispatcher.RemoveEventHandler<VOAudioEvent>(HandleVOEvent);
		base.OnDestroy();
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Fades the music out when asked, and keeps the levels in line with the player's settings.
	/// </summary>
	private void Update()
	{
		if (m_MusicFadeTimeLeft > 0f)
		{
			m_MusicFadeTimeLeft -= Time.unscaledDeltaTime;
			if (m_MusicFadeTimeLeft <= 0f)
			{
				m_MusicFadeTimeLeft = 0f;
				m_MusicSource.Stop();
			}
		}
		ResetVolume();
	}

	private void HandleSFXEvent(SFXAudioEvent eventData)
	{
		if (eventData.Key == STOP_SFX_EVENT || eventData.Key == STOP_LOOPING_SFX_EVENT)
		{
			foreach (AudioSource source in m_SFXSources)
			{
				if (source.clip != null && source.clip.name == eventData.SFXToCancel)
				{
					source.Stop();
					m_PausedSFX.Remove(source);
				}
			}
		}
		else
		{
			PlaySFX(eventData.Key);
		}
	}

	private void HandleMusicEvent(MusicAudioEvent eventData)
	{
		if (eventData.Key == STOP_MUSIC_EVENT)
		{
			if (eventData.FadeOnStopMusic && m_MusicSource.isPlaying)
			{
				m_MusicFadeTimeLeft = MUSIC_FADE_DURATION;
			}
			else
			{
				m_MusicSource.Stop();
			}
			return;
		}
		AudioClip clip = GetClip(eventData.Key);
		if (clip == null)
		{
			return;
		}
		// The music already playing goes on rather than starting over.
		if (m_MusicSource.clip != clip || !m_MusicSource.isPlaying)
		{
			m_MusicFadeTimeLeft = 0f;
			m_MusicSource.clip = clip;
			m_MusicSource.Play();
			ResetVolume();
		}
		if (eventData.SendDurationCallback)
		{
			GameEventDispatcher.DispatchEvent(new PlaybackDurationEvent { Key = eventData.Key, Duration = clip.length });
		}
	}

	private void HandleVOEvent(VOAudioEvent eventData)
	{
		AudioClip clip = GetClip(eventData.Key);
		if (clip != null && UserPreferences.VoiceoversEnabled)
		{
			m_VOSource.clip = clip;
			m_VOSource.Play();
		}
	}

	/// <summary>
	/// Plays the clip on a free effect source, unless effects are turned off.
	/// </summary>
	private void PlaySFX(AudioClip clip, bool loop)
	{
		if (!UserPreferences.SoundEffectsEnabled)
		{
			return;
		}
		AudioSource source = m_SFXSources.Find(x => !x.isPlaying && !m_PausedSFX.Contains(x));
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			m_SFXSources.Add(source);
		}
		source.clip = clip;
		source.loop = loop;
		source.volume = m_SFXVolume;
		source.Play();
	}

	/// <summary>
	/// The clip of the key; a key with no clip is reported.
	/// </summary>
	private AudioClip GetClip(string key)
	{
		AudioClip clip = m_Clips.Find(x => x != null && x.name == key);
		if (clip == null)
		{
			Debug.LogWarningFormat("AudioManager has no sound for {0}.", key);
		}
		return clip;
	}
	#endregion
}
