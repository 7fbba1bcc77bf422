/*
 * Loops the small-tap clip at its normal rate, SLOW_TAP_SPEED of 1, on the start position.
 * Initialize moves the animator's parent to the start on x and y, keeps the parent's z and ignores
 * the end position. Play relies on the animator that Initialize stores.
 */
using System.Collections;
using TelraTia.LandanoAnimations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class SlowTapHandHint : HandHintAnimation
    {
        // -----------------------------------------------------------------------------------
        public override void Play()
        {
            var animationOptions = new Hashtable();
            animationOptions.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
            // Same clip as FastTapHandHint but at one third of its speed, so one loop takes the
            // clip's full length.
            animationOptions.Add(LandanoAnimator.eAnimationParameters.SPEED, SLOW_TAP_SPEED);

            AnimationClip clip = m_Animator.GetAnimationClip(SLOW_TAP);
            m_Animator.PlayAnimationClip(clip, animationOptions);
        }

        // -----------------------------------------------------------------------------------
        public override void Initialize(LandanoAnimator animator, Vector3 startPosition, Vector3 endPosition)
        {
            m_Animator = animator;

            Transform parentTransform = m_Animator.gameObject.transform.parent;
            var pos = startPosition;
            pos.z = parentTransform.position.z;
            parentTransform.position = pos;
        }
    }
}
