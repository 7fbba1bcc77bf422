/*
 * Loops a drag gesture. The down clip plays once, then a looping hold clip runs while the
 * animator's parent is tweened from the start to the end position over DRAG_TIME. The up clip then
 * plays, after which the parent snaps back to the start and the cycle repeats while m_KeepPlaying
 * is set. Each stage starts the next through the animator's clip-ended callback or the tween's
 * OnComplete, so Play only has to start the first stage. Initialize must run before Play, because
 * it captures the parent transform and both positions at the same z.
 */
using System;
using System.Collections;
using TelraTia.LandanoAnimations;
using DG.Tweening;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class DragHandHint : HandHintAnimation
    {
        /// <summary>
        /// Seconds the tween takes to move the hand from the start to the end position.
        /// </summary>
        protected const float DRAG_TIME = 1f;
        /// <summary>
        /// Set by Play and cleared by StopAnimator; RestartAnimation checks it to decide whether to
        /// begin another cycle.
        /// </summary>
        protected bool m_KeepPlaying;

        // -----------------------------------------------------------------------------------
        protected Transform m_ParentTransform;

        // -----------------------------------------------------------------------------------
        protected Vector3 m_EndPosition;
        protected Vector3 m_StartPosition;

        // -----------------------------------------------------------------------------------
        private Tweener m_Tweener;

        // -----------------------------------------------------------------------------------
        public override void Initialize(LandanoAnimator animator, Vector3 startPosition, Vector3 endPosition)
        {
            m_Animator = animator;
            // Hand Down Position
            m_ParentTransform = m_Animator.gameObject.transform.parent;
            var pos = startPosition;
            pos.z = m_ParentTransform.position.z;
            m_ParentTransform.position = pos;
            // Stored with the parent's z so RestartAnimation can snap the hand back to exactly
            // this point.
            m_StartPosition = pos;

            // To go on to
            m_EndPosition = endPosition;
            // The end point takes the start's z, so the tween moves the hand only in x and y.
            m_EndPosition.z = pos.z;
        }

        // -----------------------------------------------------------------------------------
        public override void Play()
        {
            m_KeepPlaying = true;
            PlayHandDown();
        }

        // -----------------------------------------------------------------------------------
        public override void StopAnimator()
        {
            m_KeepPlaying = false;
            base.StopAnimator();
        }

        // -----------------------------------------------------------------------------------
        protected void PlayHandDown()
        {
            Hashtable animationOptions = new Hashtable();
            animationOptions.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once);
            animationOptions.Add(LandanoAnimator.eAnimationParameters.SPEED, 1f);
            // When the down clip finishes, the animator calls PlayHold with the clip name, which
            // continues the chain.
            animationOptions.Add(LandanoAnimator.eAnimationParameters.CLIP_ENDED_CALLBACK, new Action<string>(PlayHold));

            AnimationClip clip = m_Animator.GetAnimationClip(DOWN_KEY);
            m_Animator.PlayAnimationClip(clip, animationOptions);
        }

        // -----------------------------------------------------------------------------------
        protected void PlayHold(string animationName)
        {
            // Stops the finished down clip before the looping hold clip starts.
            m_Animator.Stop();
            Hashtable animationOptions = new Hashtable();
            animationOptions.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
            animationOptions.Add(LandanoAnimator.eAnimationParameters.SPEED, 1f);
            AnimationClip clip = m_Animator.GetAnimationClip(HOLD_KEY);
            m_Animator.PlayAnimationClip(clip, animationOptions);

            // The hold clip keeps looping while the tween moves the hand; it ends only when
            // PlayHandUp stops the animator.
            LerpHand();
        }

        // -----------------------------------------------------------------------------------
        protected void LerpHand()
        {
            // DOMove tweens the parent's world position, and OnComplete calls PlayHandUp after
            // DRAG_TIME seconds.
            m_Tweener = m_ParentTransform.DOMove(m_EndPosition, DRAG_TIME)
                .OnComplete(PlayHandUp);
        }

        // -----------------------------------------------------------------------------------
        protected void PlayHandUp()
        {
            m_Tweener.Kill();
            // Ends the looping hold clip, which would otherwise keep running, so the up clip can
            // play once.
            m_Animator.Stop();
            var animationOptions = new Hashtable();
            animationOptions.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once);
            animationOptions.Add(LandanoAnimator.eAnimationParameters.SPEED, 1f);
            animationOptions.Add(
                LandanoAnimator.eAnimationParameters.CLIP_ENDED_CALLBACK,
                new Action<string>(RestartAnimation)
            );

            AnimationClip clip = m_Animator.GetAnimationClip(UP_KEY);
            m_Animator.PlayAnimationClip(clip, animationOptions);
        }

        // -----------------------------------------------------------------------------------
        protected void RestartAnimation(string animationName)
        {
            // The hand snaps back before the flag is checked, so it comes to rest at the start
            // even when looping has been stopped.
            m_ParentTransform.position = m_StartPosition;
            m_Animator.Stop();
            if (m_KeepPlaying)
            {
                PlayHandDown();
            }
        }
    }
}
