/*
 * Builds an AudioManager whose clips are silent and named after the event keys, then dispatches
 * music, effect, loop and stop events. The asserts find which of its AudioSources is playing which
 * clip. Settings are flipped between steps to show that music plays muted while effects are
 * dropped. Each UnityHost.Step is one 1/60 s frame, so 60 steps make a second; the voice-line test
 * times a VoiceoverManager against its clip and delays the same way.
 */
using System.Collections.Generic;
using System.Linq;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using TelraTia.Settings.Configurations;
using TelraTia.Voiceovers;
using TelraTia.Voiceovers.VoiceoverResources;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Audio events played by the AudioManager of the boot scene, and voice lines.
	/// </summary>
	public class AudioTests : GameTest
	{
		private const string MUSIC = "MAIN_MENU_MUSIC";
		private const string EFFECT = "CYLAVEL_GlRps_Move";
		private const string LOOP = "CYLAVEL_IG_Amb_CityExt";

		/// <summary>
		/// The boot scene's AudioManager with blank sounds: the music lasts 10 s, each effect 1 s.
		/// </summary>
		private static AudioManager CreateAudioManager()
		{
			AudioManager audioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
			// Clip lengths are samples over 44100 Hz: 441000 gives the music 10 s, and 44100 gives
			// each effect 1 s.
			audioManager.Set("m_Clips", new List<AudioClip>
			{
				AudioClip.Create(MUSIC, 441000, 1, 44100, false),
				AudioClip.Create(EFFECT, 44100, 1, 44100, false),
				AudioClip.Create(LOOP, 44100, 1, 44100, false),
			});
			// Only the keys in this list loop.
			audioManager.Set("m_LoopingSFX", new List<string> { LOOP });
			return audioManager;
		}

		private static AudioSource Playing(AudioManager audioManager, string key)
		{
			// Returns null when no source is playing that clip, which the asserts read as not
			// playing.
			return audioManager.GetComponents<AudioSource>().FirstOrDefault(x => x.isPlaying && x.clip != null && x.clip.name == key);
		}

		[Fact]
		public void AudioEventsPlayTheirSoundsAsTheSettingsAllow()
		{
			AudioManager audioManager = CreateAudioManager();
			UserPreferences.SoundEffectsEnabled = false;
			UserPreferences.MusicEnabled = false;

			GameEventDispatcher.DispatchEvent(new MusicAudioEvent { Key = MUSIC });
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = EFFECT });
			UnityHost.Step();
			AudioSource music = Playing(audioManager, MUSIC);
			// With music off the music still starts, only at volume 0, while the effect is not
			// played at all.
			Assert.Equal(0f, music.volume);
			Assert.Null(Playing(audioManager, EFFECT));

			UserPreferences.SoundEffectsEnabled = true;
			UserPreferences.MusicEnabled = true;
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = EFFECT });
			UnityHost.Step();
			// Turning music on raises the volume of the source already playing, without a new
			// event.
			Assert.Equal(1f, music.volume);
			Assert.NotNull(Playing(audioManager, EFFECT));

			// 60 steps is 1 s, the effect's whole length, so it has ended while the 10 s music
			// plays on in the same source.
			UnityHost.Step(60);
			Assert.Null(Playing(audioManager, EFFECT));
			Assert.Same(music, Playing(audioManager, MUSIC));
		}

		[Fact]
		public void ALoopingEffectPlaysUntilStoppedAndWaitsWhilePaused()
		{
			AudioManager audioManager = CreateAudioManager();

			GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = LOOP });
			// Two seconds outlast the 1 s loop clip, so it can only still be playing because it
			// loops.
			UnityHost.Step(120);
			Assert.NotNull(Playing(audioManager, LOOP));

			audioManager.PauseAllLoopingSFX();
			Assert.Null(Playing(audioManager, LOOP));
			audioManager.ResumeAllLoopingSFX();
			Assert.NotNull(Playing(audioManager, LOOP));

			// Stopping uses its own event key and names the loop in SFXToCancel.
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = "STOP_LOOPING_SFX_EVENT", SFXToCancel = LOOP });
			Assert.Null(Playing(audioManager, LOOP));
		}

		[Fact]
		public void AMusicEventAskingForItsLengthIsAnswered()
		{
			CreateAudioManager();
			List<PlaybackDurationEvent> answers = new List<PlaybackDurationEvent>();
			System.Action<PlaybackDurationEvent> handler = answers.Add;
			GameEventDispatcher.AddEventHandler(handler);

			GameEventDispatcher.DispatchEvent(new MusicAudioEvent { Key = MUSIC, SendDurationCallback = true });

			// The answer arrives during DispatchEvent, so the handler can be removed before the
			// asserts.
			GameEventDispatcher.RemoveEventHandler(handler);
			Assert.Equal(MUSIC, Assert.Single(answers).Key);
			// 441000 / 44100 = 10 s.
			Assert.Equal(10f, answers[0].Duration);
		}

		[Fact]
		public void AVoiceLinePlaysAfterItsDelayAndReportsItsEnd()
		{
			VoiceoverResource line = ScriptableObject.CreateInstance<VoiceoverResource>();
			line.Set("m_AudioClip", AudioClip.Create("VO_HELLO", 88200, 1, 44100, false));
			line.Set("m_DelayDuration", 0.5f);
			line.Set("m_PostPlaybackDelayDuration", 0.5f);
			bool ended = false;

			SingletonComponent<VoiceoverManager>.Instance.Play(line, () => ended = true);
			AudioSource source = SingletonComponent<VoiceoverManager>.Instance.GetComponent<AudioSource>();
			// The line waits 0.5 s, plays 88200 / 44100 = 2 s, then waits 0.5 s more: it plays
			// from 0.5 to 2.5 s and ends at 3 s. The steps check at 0.25 s, 0.75 s, 2.75 s and
			// 3.75 s.
			UnityHost.Step(15);
			Assert.False(source.isPlaying);
			UnityHost.Step(30);
			Assert.True(source.isPlaying);
			UnityHost.Step(120);
			Assert.False(source.isPlaying);
			Assert.False(ended);
			UnityHost.Step(60);
			Assert.True(ended);
		}
	}
}
