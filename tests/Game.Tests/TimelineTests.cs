/*
 * Builds timelines in code, binds them to a director and steps the host's frames to check what
 * playback does. The first two tests put one event clip on an event track bound to an object. One
 * checks that the named method runs once the director's time reaches the clip, which shows as an
 * audio source starting on the audio manager. The other checks that an unresolvable method key
 * gets logged. The third binds one animation clip to an Animator whose children hold four helpers,
 * then samples their targets as the director moves through the clip and past its end.
 */
using System.Collections.Generic;
using System.Linq;
using Landano.Timeline.AnimationHelpers;
using Landano.Timeline.Event;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Timelines played by a director: the event track's calls and the helpers its animation drives.
	/// </summary>
	public class TimelineTests : GameTest
	{
		/// <summary>
		/// Each call makes a new object for the director. The caller sets bindings afterwards,
		/// since they key on the timeline's own tracks.
		/// </summary>
		private static PlayableDirector CreateDirector(TimelineAsset timeline)
		{
			PlayableDirector director = new GameObject("Director").AddComponent<PlayableDirector>();
			director.playableAsset = timeline;
			return director;
		}

		[Fact]
		public void TheEventTrackCallsItsMethodAtItsClipsTime()
		{
			AudioManager audioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
			// The manager's clip list holds one clip, named as the event's string argument: 44100
			// samples, one channel at 44100 Hz, so one second long.
			audioManager.Set("m_Clips", new List<AudioClip> { AudioClip.Create("CYLAVEL_GlRps_Move", 44100, 1, 44100, false) });
			GameObject sfx = new GameObject("SFX");
			sfx.AddComponent<TimelineSFX>();
			TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
			TimelineEventTrack track = timeline.CreateTrack<TimelineEventTrack>(null, "Events");
			TimelineClip clip = track.CreateClip<TimelineEventClip>();
			// The clip runs from 0.5 s to 0.6 s. At the host's 1/60 s frame, the 29 and 31 steps
			// below place the checks at about 0.483 s and 0.517 s, on either side of its start.
			clip.start = 0.5;
			clip.duration = 0.1;
			// The clip asset's template carries the call's settings: the method key and its string
			// argument.
			TimelineEventBehaviour call = ((TimelineEventClip)clip.asset).template;
			call.Set("m_MethodKey", "TimelineSFX.PlaySoundEffectFromName");
			call.Set("m_StringArgument", "CYLAVEL_GlRps_Move");
			PlayableDirector director = CreateDirector(timeline);
			// The event track is bound to the object holding the TimelineSFX component that the
			// key names.
			director.SetGenericBinding(track, sfx);

			director.Play();
			UnityHost.Step(29);
			Assert.DoesNotContain(audioManager.GetComponents<AudioSource>(), x => x.isPlaying);
			UnityHost.Step(2);
			Assert.Single(audioManager.GetComponents<AudioSource>(), x => x.isPlaying && x.clip.name == "CYLAVEL_GlRps_Move");
		}

		[Fact]
		public void AnEventNamingNoMethodIsReported()
		{
			TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
			TimelineEventTrack track = timeline.CreateTrack<TimelineEventTrack>(null, "Events");
			((TimelineEventClip)track.CreateClip<TimelineEventClip>().asset).template.Set("m_MethodKey", "TimelineSFX.Missing");
			PlayableDirector director = CreateDirector(timeline);
			director.SetGenericBinding(track, new GameObject("Target"));

			// No frame is stepped after Play, so the report the assert looks for must be logged by
			// Play itself.
			director.Play();

			Assert.Contains(Log, line => line.Contains("TimelineSFX.Missing"));
		}

		/// <summary>
		/// A helper of the visual's prefab, on its own object, updating the given sprite and text.
		/// </summary>
		private static T AddHelper<T>(GameObject visual, string name, LandanoSprite sprite, TextMesh text) where T : TimelineRendererUpdater
		{
			GameObject gameObject = new GameObject(name);
			gameObject.transform.parent = visual.transform;
			T helper = gameObject.AddComponent<T>();
			// Filtering out null leaves an empty list when no sprite or text is given, rather than
			// a list holding null.
			helper.Set("m_LandanoSprites", new List<LandanoSprite> { sprite }.Where(x => x != null).ToList());
			helper.Set("m_AdditionnalRenderers", new List<Renderer>());
			helper.Set("m_TextMeshes", new List<TextMesh> { text }.Where(x => x != null).ToList());
			return helper;
		}

		/// <summary>
		/// Goes from 0 at time 0 to 1 at time 1, so each bound field rises from 0 to 1 over the
		/// clip's one second.
		/// </summary>
		private static AnimationCurve Rise()
		{
			AnimationCurve curve = new AnimationCurve();
			curve.AddKey(0f, 0f);
			curve.AddKey(1f, 1f);
			return curve;
		}

		[Fact]
		public void TheHelpersDriveTheirTargetsAsTheDirectorsTimeMoves()
		{
			GameObject visual = new GameObject("Visual");
			Animator animator = visual.AddComponent<Animator>();
			LandanoSprite sprite = new GameObject("Sprite").AddComponent<LandanoSprite>();
			TextMesh tinted = new GameObject("Tinted").AddComponent<TextMesh>();
			TextMesh counted = new GameObject("Counted").AddComponent<TextMesh>();
			// The helper objects are children of the Animator's object, so the curve paths below
			// reach them by name: Fade, Lerp, Counter and Shake.
			AddHelper<TimelineFade>(visual, "Fade", sprite, null);
			TimelineColorLerp lerp = AddHelper<TimelineColorLerp>(visual, "Lerp", null, tinted);
			lerp.StartColor = Color.black;
			lerp.EndColor = Color.white;
			TimelineTextCounterUp counter = AddHelper<TimelineTextCounterUp>(visual, "Counter", null, counted);
			counter.TargetValue = 10;
			GameObject shaken = new GameObject("Shake");
			shaken.transform.parent = visual.transform;
			shaken.AddComponent<TimelineShake>();

			AnimationClip clip = new AnimationClip();
			// Each curve drives a field on the helper at its relative path; the asserts then read
			// the results off the sprite, the texts and the shaken transform.
			clip.SetCurve("Fade", typeof(TimelineFade), "m_TargetAlpha", Rise());
			clip.SetCurve("Lerp", typeof(TimelineColorLerp), "m_Ratio", Rise());
			clip.SetCurve("Counter", typeof(TimelineTextCounterUp), "m_Ratio", Rise());
			clip.SetCurve("Shake", typeof(TimelineShake), "m_ShakeEnabled", Rise());
			TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
			AnimationTrack track = timeline.CreateTrack<AnimationTrack>(null, "Animation");
			track.CreateClip(clip);
			PlayableDirector director = CreateDirector(timeline);
			// The track is bound to the Animator, the root from which the curve paths resolve.
			director.SetGenericBinding(track, animator);

			director.Play();
			List<float> alphas = new List<float>();
			// One frame, then six steps of ten: 61 frames, just past the clip's one-second end at
			// 60 frames a second.
			for(int i = 0; i < 7; i++)
			{
				UnityHost.Step(i == 0 ? 1 : 10);
				alphas.Add(sprite.Alpha);
				// Every sampled frame expects the shaken object 2 units from its local origin.
				Assert.Equal(2f, shaken.transform.localPosition.magnitude, 3);
			}

			// Alpha starts near zero, never falls and ends at the curve's final 1. The lerp and
			// counter end at their end values, and the director's time is back at 0 once the
			// timeline has run out.
			Assert.True(alphas[0] < 0.01f);
			Assert.Equal(alphas.OrderBy(x => x), alphas);
			Assert.Equal(1f, alphas.Last());
			Assert.Equal(Color.white, tinted.color);
			Assert.Equal("10", counted.text);
			Assert.Equal(0d, director.time);
		}
	}
}
