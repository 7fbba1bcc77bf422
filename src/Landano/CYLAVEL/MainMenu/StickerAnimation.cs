using System;
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
	/// <summary>
	/// Cycles through configured idle animations. Each entry may play a transition, then loops its
	/// idle for a random duration, then waits for the idle to end before moving to the next entry.
	/// </summary>
	public class StickerAnimation : Observer
	{
		[Serializable]
		protected struct sAnimationIdles
		{
			public string IdleAnimationName;
			public MinMaxFloat IdleDuration;
			public string TransitionInAnimationName;
		}

		[SerializeField]
		protected LandanoAnimator m_MainAsset;
		[SerializeField]
		protected LandanoAnimator m_Silhouette;
		[SerializeField]
		protected sAnimationIdles[] m_AnimationSequence;

		protected int m_CurrentAnimationIndex = 0;

		protected string m_LastTransitionAnimationName;

		protected bool m_CurrentSequenceDone = false;

		protected Timer m_AnimationTimer = new Timer(0f, false);

		protected virtual void Awake()
		{
			// When the idle timer expires, the sequence is only marked done. The actual advance
			// waits for the animation-ended notification.
			m_AnimationTimer.m_OnDone = OnCurrentSequenceComplete;
		}

		protected override void RegisterSubjectsList()
		{
			base.RegisterSubjectsList();
			m_MainAsset.RegisterObserver(this);
			m_Silhouette.RegisterObserver(this);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			m_MainAsset.UnregisterObserver(this);
			m_Silhouette.UnregisterObserver(this);
		}

		protected virtual void Update()
		{
			m_AnimationTimer.Update();
		}

		public void StartSequence()
		{
			m_CurrentAnimationIndex = 0;
			PlayCurrentIdle();
		}

		public override void OnNotify(ISubject aSubject, object aArgs)
		{
			base.OnNotify(aSubject, aArgs);
			LandanoAnimator animator = aSubject as LandanoAnimator;
			// This cast assumes every notification carries an sNotification, and a different
			// payload throws.
			sNotification notification = (sNotification) aArgs;

			// Animation ended for main asset
			if(animator == m_MainAsset && notification.Key.CompareTo("ON_ANIMATION_ENDED") == 0)
			{
				// The animation name is read from args[1] of the notification.
				string animatorName = (string) (notification.args[1]);

				// If it is the transition coming out, we play the idle of the current sequence
				if(!string.IsNullOrEmpty(m_LastTransitionAnimationName) && m_LastTransitionAnimationName.CompareTo(animatorName) == 0)
				{
					PlayCurrentIdle();
				}
				// If it is an idle and the sequence is done, we play the sequence of the next idle
				else if(m_CurrentSequenceDone && m_AnimationSequence[m_CurrentAnimationIndex].IdleAnimationName.CompareTo(animatorName) == 0)
				{
					AdvanceSequence();
				}
			}
		}

		public void OnTouchBegan()
		{
			// The silhouette freezes on the first frame of the current idle while the sticker is
			// held.
			m_Silhouette.Play(m_AnimationSequence[m_CurrentAnimationIndex].IdleAnimationName);
			m_Silhouette.Speed = 0f;
		}

		protected void PlayCurrentSequence()
		{
			// Disabling end actions at this point
			m_CurrentSequenceDone = false;

			// Play sequence - No need to go to idle, no transition. Onto the next idle!
			var currentSequence = m_AnimationSequence[m_CurrentAnimationIndex];
			if(!string.IsNullOrEmpty(currentSequence.TransitionInAnimationName))
			{
				m_LastTransitionAnimationName = currentSequence.TransitionInAnimationName;
				m_MainAsset.Play(m_LastTransitionAnimationName);
			}
			// Skip to idle if no transition
			else
			{
				PlayCurrentIdle();
			}
		}

		protected virtual void PlayCurrentIdle()
		{
			// Start new idle
			var currentSequence = m_AnimationSequence[m_CurrentAnimationIndex];
			m_LastTransitionAnimationName = null;
			m_MainAsset.Play(currentSequence.IdleAnimationName, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);

			// Set a timer that gets restarted every time the idle begins again
			m_AnimationTimer.Start(UnityEngine.Random.Range(currentSequence.IdleDuration.Min, currentSequence.IdleDuration.Max));
		}

		protected void OnCurrentSequenceComplete()
		{
			m_CurrentSequenceDone = true;
			// Need Once wrap to ensure that the played subject returns a notification (given wrap mode is normal, anim notif doesn't happen)
			m_MainAsset.CurrentWrapMode = WrapMode.Once;
		}

		protected void AdvanceSequence()
		{
			// Wraps back to the first entry. An empty sequence array throws here, and also in
			// PlayCurrentIdle.
			m_CurrentAnimationIndex = (m_CurrentAnimationIndex + 1) % m_AnimationSequence.Length;
			PlayCurrentSequence();
		}
	}
}
