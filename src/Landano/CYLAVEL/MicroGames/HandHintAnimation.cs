/*
 * Base for the hand hint behaviours. It holds the animator they drive, the clip names they look up
 * and their playback speeds. Subclasses must implement Initialize and Play. Hold and PlayUp do
 * nothing by default, StopAnimator stops the animator, and GetDuration returns zero unless it is
 * overridden.
 */
using System;
using TelraTia.LandanoAnimations;
using UnityEngine;
using Action = System.Action;

namespace Landano.CYLAVEL.MicroGames
{
    public abstract class HandHintAnimation
    {
        protected const string DOWN_KEY = "Down";
        protected const string UP_KEY = "Up";
        protected const string HOLD_KEY = "hold";
        protected const string SLOW_TAP = "SmallTap";
        protected const float FAST_TAP_SPEED = 3;
        protected const float SLOW_TAP_SPEED = 1;

        // -----------------------------------------------------------------------------------
        public bool IsPlaying { get { return m_Animator.IsPlaying(); } }

        // -----------------------------------------------------------------------------------
        public LandanoAnimator m_Animator;

        // -----------------------------------------------------------------------------------
        public abstract void Initialize(LandanoAnimator animator, Vector3 startPosition, Vector3 endPosition);
        public abstract void Play();
        public virtual void Hold() { }
        public virtual void PlayUp() { }
        public virtual void StopAnimator() { m_Animator.Stop(); }
        public virtual float GetDuration() { return 0f; }
    }
}
