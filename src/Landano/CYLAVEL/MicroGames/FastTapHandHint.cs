/*
 * Loops the small-tap clip at the fast tap speed on the start position. Initialize places the
 * animator's parent at the start on x and y, keeps the parent's z and ignores the end position.
 * Play relies on the animator that Initialize stores.
 */
using System.Collections;
using TelraTia.LandanoAnimations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class FastTapHandHint : HandHintAnimation
    {
        // -----------------------------------------------------------------------------------
        public override void Play()
        {
            var animationOptions = new Hashtable();
            animationOptions.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
            // FAST_TAP_SPEED is 3, so this is the SmallTap clip that SlowTapHandHint plays, run
            // three times as fast.
            animationOptions.Add(LandanoAnimator.eAnimationParameters.SPEED, FAST_TAP_SPEED);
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
