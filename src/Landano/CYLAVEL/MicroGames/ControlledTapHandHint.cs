/*
 * A hand hint whose down tap is stepped by its caller. After each Initialize, the first Play runs
 * the down clip at speed 0 and every later Play runs it once at the fast tap speed. PlayUp runs
 * the up clip once at that same speed. Initialize moves the animator's parent to the start
 * position but keeps the parent's own z, and it clears the first-play flag. GetDuration reports
 * how long one fast down clip lasts.
 */
using System.Collections;
using TelraTia.LandanoAnimations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class ControlledTapHandHint : HandHintAnimation
    {
        /// <summary>
        /// Cleared by Initialize and set by the first Play, so only the first Play after each
        /// Initialize uses speed zero.
        /// </summary>
        private bool m_HasStarted;

        // -----------------------------------------------------------------------------------
        public override void Initialize(LandanoAnimator animator, Vector3 startPosition, Vector3 endPosition)
        {
            m_Animator = animator;

            Transform parentTransform = m_Animator.gameObject.transform.parent;
            var pos = startPosition;
            // Only x and y come from the requested start; z keeps the parent's current value so
            // placing the hint does not change its depth.
            pos.z = parentTransform.position.z;
            parentTransform.position = pos;

            m_HasStarted = false;
        }

        // -----------------------------------------------------------------------------------
        public override void Play()
        {
            // Do Special Cases as the animation has to be adjusted mid animation
            float speed = FAST_TAP_SPEED;
            if (!m_HasStarted)
            {
                // The first Play starts the down clip without advancing it, so later Plays drive
                // it at the fast speed.
                speed = 0;
                m_HasStarted = true;
            }

            Hashtable animationOptions = new Hashtable();
            animationOptions.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once);
            animationOptions.Add(LandanoAnimator.eAnimationParameters.SPEED, speed);

            AnimationClip clip = m_Animator.GetAnimationClip(DOWN_KEY);
            m_Animator.PlayAnimationClip(clip, animationOptions);
        }

        // -----------------------------------------------------------------------------------
        public override void PlayUp()
        {
            base.PlayUp();

            Hashtable animationOptions = new Hashtable();
            animationOptions.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once);
            animationOptions.Add(LandanoAnimator.eAnimationParameters.SPEED, FAST_TAP_SPEED);

            AnimationClip clip = m_Animator.GetAnimationClip(UP_KEY);
            m_Animator.PlayAnimationClip(clip, animationOptions);
        }

        // -----------------------------------------------------------------------------------
        public override float GetDuration()
        {
            // Scaled by the playback speed: with FAST_TAP_SPEED of 3, a 1.5 second down clip gives
            // 0.5 seconds.
            return m_Animator.GetAnimationClipLength(DOWN_KEY) / FAST_TAP_SPEED;
        }
    }
}
