/*
 * Plays a four-frame flipbook clip on a LandanoAnimatedSprite and checks the sprite shown at each
 * step, the frame events and the completion callbacks. It covers each wrap mode, reverse play, a
 * replay started from the completion callback, and an unknown clip name. CreateSprite builds the
 * atlas, clip and animation data and routes both delegates into lists that the tests assert on.
 * Play steps the host and records the current sprite name after each step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Flipbook clips played by a LandanoAnimatedSprite, by their wrap mode.
	/// </summary>
	public class SpriteAnimationTests : GameTest
	{
		/// <summary>
		/// Two game frames a clip frame: the clips play at 16 frames a second, the game steps at 32.
		/// </summary>
		private const float FPS = 16f;
		/// <summary>
		/// At 16 clip frames and 32 steps a second, each clip frame shows for two steps, so sixteen
		/// steps pass through the four frames twice.
		/// </summary>
		private const float STEP = 1f / 32f;

		private readonly List<int> m_Events = new List<int>();
		private readonly List<int> m_Completed = new List<int>();

		/// <summary>
		/// The sprite's object as its prefab holds it: frames A to D of an atlas, the third raising an event.
		/// </summary>
		private LandanoAnimatedSprite CreateSprite(LandanoSpriteAnimationClip.eWrapMode wrapMode)
		{
			LandanoSpriteAtlasData atlas = ScriptableObject.CreateInstance<LandanoSpriteAtlasData>();
			List<LandanoSpriteAtlasData.SpriteData> sprites = new List<LandanoSpriteAtlasData.SpriteData>();
			foreach(string name in new[] { "A", "B", "C", "D" })
			{
				sprites.Add(new LandanoSpriteAtlasData.SpriteData { name = name });
			}
			atlas.Set("m_SpriteDataList", sprites);

			LandanoSpriteAnimationClip clip = new LandanoSpriteAnimationClip { ClipName = "Clip", FPS = FPS, WrapMode = wrapMode };
			for(int i = 0; i < sprites.Count; i++)
			{
				// Only frame index 2 (sprite C) raises an event, so every recorded frame number is
				// 2.
				clip.ClipFrames.Add(new LandanoSpriteAnimationFrame(atlas, i) { TriggerEvent = i == 2 });
			}
			GameObject gameObject = new GameObject("Sprite");
			LandanoSpriteAnimationData data = gameObject.AddComponent<LandanoSpriteAnimationData>();
			data.AnimationClips.Add(clip);
			LandanoAnimatedSprite sprite = gameObject.AddComponent<LandanoAnimatedSprite>();
			sprite.AnimationData = data;
			sprite.m_AnimationEventDelegate = (s, c, frame, frameNum) => m_Events.Add(frameNum);
			sprite.m_AnimationCompleteDelegate = (s, clipId) => m_Completed.Add(clipId);
			return sprite;
		}

		/// <summary>
		/// The sprite shown after each of the given game frames.
		/// </summary>
		private static string Play(LandanoAnimatedSprite sprite, int frames)
		{
			// The string starts with the sprite shown before any step, so n steps give n+1
			// letters, for example 17 for 16 steps.
			string shown = sprite.CurrentSprite;
			for(int i = 0; i < frames; i++)
			{
				UnityHost.Step(STEP);
				shown += sprite.CurrentSprite;
			}
			return shown;
		}

		/// <summary>
		/// In LOOP mode C shows twice, giving 2 events. ONCE holds D after the end and completes
		/// once. PING_PONG turns at D without repeating it and passes C three times, giving 3
		/// events. PING_PONG_ONCE stops on A after one round trip.
		/// </summary>
		[Theory]
		[InlineData(LandanoSpriteAnimationClip.eWrapMode.LOOP, "AABBCCDDAABBCCDDA", 2, 0)]
		[InlineData(LandanoSpriteAnimationClip.eWrapMode.ONCE, "AABBCCDDDDDDDDDDD", 1, 1)]
		[InlineData(LandanoSpriteAnimationClip.eWrapMode.PING_PONG, "AABBCCDDCCBBAABBC", 3, 0)]
		[InlineData(LandanoSpriteAnimationClip.eWrapMode.PING_PONG_ONCE, "AABBCCDDCCBBAAAAA", 2, 1)]
		public void AClipPlaysItsFramesInItsWrapModesOrderAtItsFrameRate(LandanoSpriteAnimationClip.eWrapMode wrapMode, string expected, int events, int completions)
		{
			LandanoAnimatedSprite sprite = CreateSprite(wrapMode);

			sprite.Play("Clip");
			string shown = Play(sprite, 16);

			Assert.Equal(expected, shown);
			Assert.Equal(events, m_Events.Count);
			Assert.All(m_Events, frame => Assert.Equal(2, frame));
			Assert.Equal(completions, m_Completed.Count);
			// A clip that is still playing has not completed, so IsPlaying is true exactly when
			// there are zero completions.
			Assert.Equal(completions == 0, sprite.IsPlaying);
		}

		[Fact]
		public void AReversedLoopStartsFromTheLastFrame()
		{
			LandanoAnimatedSprite sprite = CreateSprite(LandanoSpriteAnimationClip.eWrapMode.LOOP);

			sprite.Play("Clip", true);

			Assert.Equal("DDCCBBAADDC", Play(sprite, 10));
			Assert.True(sprite.IsReverse);
		}

		[Fact]
		public void AClipPlayedByTheCompletionListenerPlaysToItsEnd()
		{
			LandanoAnimatedSprite sprite = CreateSprite(LandanoSpriteAnimationClip.eWrapMode.ONCE);
			// On the first completion only, the listener restarts the clip in reverse, and the
			// second completion ends play. That yields AABBCCDDD followed by DDCCBBAAA.
			sprite.m_AnimationCompleteDelegate = (s, clipId) =>
			{
				m_Completed.Add(clipId);
				if(m_Completed.Count == 1)
				{
					s.Play("Clip", true);
				}
			};

			sprite.Play("Clip");
			string shown = Play(sprite, 8);
			Assert.True(sprite.IsPlaying);
			shown += Play(sprite, 8);

			Assert.Equal(2, m_Events.Count);
			Assert.Equal(2, m_Completed.Count);
			Assert.Equal("AABBCCDDD" + "DDCCBBAAA", shown);
		}

		[Fact]
		public void AnUnknownClipCompletesAtOnce()
		{
			LandanoAnimatedSprite sprite = CreateSprite(LandanoSpriteAnimationClip.eWrapMode.LOOP);

			sprite.Play("Missing");

			// An unknown clip name calls the completion delegate at once with clip id -1.
			Assert.Equal(new[] { -1 }, m_Completed);
			Assert.False(sprite.IsPlaying);
		}
	}
}
