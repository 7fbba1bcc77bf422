/*
 * Drives the strumming micro-game's visuals on top of the arrow-stack base controller. Each base
 * hook (idle, swipe, success, fail) is extended to play a matching clip on both a character
 * animator and an FX animator. The swipe, success and fail hooks also dispatch a sound event.
 * AssignVisual must run before any play hook, because PlayAnimation uses the two animators it
 * fetches. Swipe clips rotate through three numbered variants using an index that is reset on each
 * visual assignment.
 */
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.AudioSystem;
using TelraTia.LandanoAnimations;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MicroGames
{
    public class GuitarStrummingGameController : BaseArrowStackGameController
    {
        private const string STRUM_AUDIO_KEY = "CYLAVEL_SgGuit_Strum";
        private const string WIN_AUDIO_KEY = "CYLAVEL_SgGuit_Solo";
        private const string FAIL_AUDIO_KEY = "CYLAVEL_SgGuit_Miss";
        /// <summary>
        /// Maps only the up and down swipes, the two directions the strumming level generates.
        /// </summary>
        private static readonly Dictionary<SwipeTouchController.eSwipeDirection, Color> GUITAR_STRUMMING_ARROW_COLOR_PER_DIRECTION = new Dictionary<SwipeTouchController.eSwipeDirection, Color>
        {
            { SwipeTouchController.eSwipeDirection.BOTTOM, GetColorRamp(7) },
            { SwipeTouchController.eSwipeDirection.TOP, GetColorRamp(0) }
        };

        private const string SUPER_GIRL_ANIMATOR = "StrummingGuitar_Kara@2x";
        private const string SUPER_GIRL_FX_ANIMATOR = "StrummingGuitar_FX@2x";
        private const string SUPER_GIRL_IDLE = "idle";
        private const string SUPER_GIRL_SWIPE = "GuitarSuccess0";
        private const string SUPER_GIRL_SUCCESS = "Payoff";
        private const string SUPER_GIRL_FAIL = "GuitarFail";

        private const int SWIPE_ANIMATION_COUNT = 3;

        private LandanoAnimator m_SuperGirlAnimator;
        private LandanoAnimator m_SuperGirlFXAnimator;
        /// <summary>
        /// Zero-based index of the next swipe clip variant; it cycles 0, 1, 2.
        /// </summary>
        private int m_SwipeAnimationIndex;

        protected override Dictionary<SwipeTouchController.eSwipeDirection, Color> ArrowDirectionToColor { get { return GUITAR_STRUMMING_ARROW_COLOR_PER_DIRECTION; } }

        public override void AssignVisual(AssetVisual visual)
        {
            // Reset so a newly assigned visual starts on the first swipe variant.
            m_SwipeAnimationIndex = 0;
            m_SuperGirlAnimator = visual.GetAsset<LandanoAnimator>(SUPER_GIRL_ANIMATOR);
            m_SuperGirlFXAnimator = visual.GetAsset<LandanoAnimator>(SUPER_GIRL_FX_ANIMATOR);
            base.AssignVisual(visual);
        }

        protected override void PlayIdleAnimation()
        {
            base.PlayIdleAnimation();
            PlayAnimation(SUPER_GIRL_IDLE, WrapMode.Loop, null);
        }

        protected override void PlayArrowSwipedAnimation()
        {
            base.PlayArrowSwipedAnimation();
            // Clip names are one-based: index 0 plays GuitarSuccess01 and index 2 plays
            // GuitarSuccess03.
            PlayAnimation(SUPER_GIRL_SWIPE + (m_SwipeAnimationIndex + 1), WrapMode.Default, OnArrowSwipeAnimationFinished);
            // Pre-increment then wrap, so after the third variant the index returns to 0 and the
            // clips cycle 1, 2, 3, 1.
            if (++m_SwipeAnimationIndex >= SWIPE_ANIMATION_COUNT)
            {
                m_SwipeAnimationIndex = 0;
            }
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = STRUM_AUDIO_KEY });
        }

        protected override void PlaySuccessAnimation()
        {
            base.PlaySuccessAnimation();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = WIN_AUDIO_KEY });
            PlayAnimation(SUPER_GIRL_SUCCESS, WrapMode.Once, OnSuccessFinished);
        }

        protected override void PlayFailAnimation()
        {
            base.PlayFailAnimation();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = FAIL_AUDIO_KEY });
            PlayAnimation(SUPER_GIRL_FAIL, WrapMode.Once, OnFailFinished);
        }

        /// <summary>
        /// Both animators are stopped first so the new clip replaces whatever is playing. The FX
        /// animator is started with a table that holds only the wrap mode. The end callback key is
        /// added after that, and only when a callback is given, before the character animator is
        /// started. Idle passes null, so no callback key is ever set for it.
        /// </summary>
        private void PlayAnimation(string animationKey, WrapMode wrapMode, Action<string> onFinishedAction)
        {
            m_SuperGirlFXAnimator.Stop();
            m_SuperGirlAnimator.Stop();
            var animationParameters = new Hashtable();
            animationParameters[LandanoAnimator.eAnimationParameters.WRAP_MODE] = wrapMode;
            m_SuperGirlFXAnimator.Play(animationKey, animationParameters);
            if (onFinishedAction != null)
            {
                animationParameters[LandanoAnimator.eAnimationParameters.CLIP_ENDED_CALLBACK] = onFinishedAction;
            }
            m_SuperGirlAnimator.Play(animationKey, animationParameters);
        }
    }
}
