/*
 * Plays a once-wrapped clip with a looping clip queued behind it on a LandanoAnimator, then checks
 * that only the first clip's end is reported, once to the registered observer and once to the
 * callback, and that the queued clip then takes over. The animator sits on the same object as the
 * Animation that holds both clips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelraTia.LandanoAnimations;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Clips played by a LandanoAnimator over its object's Animation.
	/// </summary>
	public class LandanoAnimatorTests : GameTest
	{
		/// <summary>
		/// Turns each notification into "Key name", where the name is read from the args at the
		/// ANIM_NAME index, so the test can compare plain strings.
		/// </summary>
		private class Recorder : IObserver
		{
			public readonly List<string> Ended = new List<string>();

			public void OnNotify(ISubject aSubject, object aArgs)
			{
				// Notifications whose args are not an sNotification would throw here.
				sNotification notification = (sNotification)aArgs;
				Ended.Add(notification.Key + " " + notification.args[(int)LandanoAnimator.eNotificationArgs.ANIM_NAME]);
			}
		}

		/// <summary>
		/// Ramps one curve from 0 to 1 between time 0 and `length`, so the clip lasts `length`
		/// seconds. For example, Clip(0.5f) gives "Down" half a second and Clip(1f) gives "Idle"
		/// one second.
		/// </summary>
		internal static AnimationClip Clip(float length)
		{
			AnimationCurve curve = new AnimationCurve();
			curve.AddKey(0f, 0f);
			curve.AddKey(length, 1f);
			AnimationClip clip = new AnimationClip();
			clip.SetCurve("", typeof(Transform), "m_Unanimated", curve);
			return clip;
		}

		[Fact]
		public void AClipPlayedOnceEndsAndTheQueuedClipFollows()
		{
			GameObject hand = new GameObject("Hand");
			Animation animation = hand.AddComponent<Animation>();
			animation.AddClip(Clip(0.5f), "Down");
			animation.AddClip(Clip(1f), "Idle");
			LandanoAnimator animator = hand.AddComponent<LandanoAnimator>();
			Recorder recorder = new Recorder();
			animator.RegisterObserver(recorder);
			List<string> callbacks = new List<string>();

			animator.Play("Down", new Hashtable
			{
				{ LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once },
				{ LandanoAnimator.eAnimationParameters.CLIP_ENDED_CALLBACK, new Action<string>(callbacks.Add) }
			});
			animator.Play("Idle", new Hashtable
			{
				{ LandanoAnimator.eAnimationParameters.QUEUE, true },
				{ LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop }
			});
			// After the first 20 steps "Down" is still playing, and after 40 it has ended and
			// "Idle" has taken over.
			UnityHost.Step(20);
			Assert.True(animator.IsPlaying("Down"));

			UnityHost.Step(20);
			Assert.True(animator.IsPlaying("Idle"));
			Assert.Equal(new[] { "ON_ANIMATION_ENDED Down" }, recorder.Ended);
			Assert.Equal(new[] { "Down" }, callbacks);

			// A further 120 steps check that the looping "Idle" keeps playing and never reports an
			// end of its own.
			UnityHost.Step(120);
			Assert.True(animator.IsPlaying("Idle"));
			Assert.Single(recorder.Ended);
		}
	}
}
