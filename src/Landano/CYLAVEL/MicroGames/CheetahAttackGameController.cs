/*
 * Plays a two-character fight as the stack arrow game's animations. Each correct swipe plays a
 * matching defend-and-attack pair, success and failure play their own clips with sound effects,
 * and an idle loop runs between them. Both animators are fetched from the assigned visual, and
 * every clip change stops both animators and starts the new pair together. Only the cheetah clip
 * carries the end callback, which drives the return to idle or the hand-off to the generic success
 * and fail states.
 */
using Landano.CYLAVEL.GameEvents;
using System.Collections;
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameScene;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class CheetahAttackGameController : BaseArrowStackGameController
    {
        private const string WONDER_WOMAN_ANIMATOR = "CheetahAttack_WonderWoman";
        private const string WONDER_WOMAN_IDLE = "Idle";
        /// <summary>
        /// Indexed in step with CHEETAH_ATTACK, so both arrays must keep the same length.
        /// </summary>
        private static readonly string[] WONDER_WOMAN_ATTACK = new [] { "Defend", "Defend_02", "Defend_03" };
        private const string WONDER_WOMAN_SUCCESS = "Attack";
        private const string WONDER_WOMAN_FAIL = "Fail";
        private const string CHEETAH_ANIMATOR = "CheetahAttack_Cheetah";
        private const string CHEETAH_IDLE = "Idle";
        private static readonly string[] CHEETAH_ATTACK = new [] { "Attack", "Attack_02", "Attack_03" };
        private const string CHEETAH_SUCCESS = "Defeated";
        /// <summary>
        /// Failure reuses the cheetah's first attack clip name.
        /// </summary>
        private const string CHEETAH_FAIL = "Attack";
        private const string BLOCK_AUDIO_KEY = "CYLAVEL_WwChta_Block_";
        private const string WIN_AUDIO_KEY = "CYLAVEL_WwChta_KO";
        private const string FAIL_AUDIO_KEY = "CYLAVEL_WwChta_Hit";

        [SerializeField] private InGameGenericBackground m_GenericBackground;

        private LandanoAnimator m_WonderWomanAnimator;
        private LandanoAnimator m_CheetahAnimator;

        private int m_PreviousAnimationIndex = -1;

        public override void AssignVisual(AssetVisual visual)
        {
            // The animators are fetched before the base call, because the base AssignVisual plays
            // the idle animation, which uses them.
            m_PreviousAnimationIndex = -1;
            m_WonderWomanAnimator = visual.GetAsset<LandanoAnimator>(WONDER_WOMAN_ANIMATOR);
            m_CheetahAnimator = visual.GetAsset<LandanoAnimator>(CHEETAH_ANIMATOR);
            m_GenericBackground.Set(eCharacterName.WONDER_WOMAN, visual);
            base.AssignVisual(visual);
        }

        protected override void PlayIdleAnimation()
        {
            base.PlayIdleAnimation();
            // Loops until a swipe, success or fail clip replaces it.
            PlayAnimation(WONDER_WOMAN_IDLE, CHEETAH_IDLE, WrapMode.Loop, null);
        }

        protected override void PlayArrowSwipedAnimation()
        {
            base.PlayArrowSwipedAnimation();
            // Uses UnityEngine.Random, not the seeded generator passed to Initialize.
            int animationIndex = Random.Range(0, WONDER_WOMAN_ATTACK.Length);
            // Prevents the same clip from playing twice in a row. With three clips, a repeat of
            // index 2 becomes 0.
            if (animationIndex == m_PreviousAnimationIndex)
            {
                animationIndex = (animationIndex + 1) % WONDER_WOMAN_ATTACK.Length;
            }
            PlayAnimation(WONDER_WOMAN_ATTACK[animationIndex], CHEETAH_ATTACK[animationIndex], WrapMode.Default, OnArrowSwipeAnimationFinished);
            m_PreviousAnimationIndex = animationIndex;
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = BLOCK_AUDIO_KEY });
        }

        protected override void PlaySuccessAnimation()
        {
            base.PlaySuccessAnimation();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = WIN_AUDIO_KEY });
            PlayAnimation(WONDER_WOMAN_SUCCESS, CHEETAH_SUCCESS, WrapMode.Once, OnSuccessFinished);
        }

        protected override void PlayFailAnimation()
        {
            base.PlayFailAnimation();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = FAIL_AUDIO_KEY });
            PlayAnimation(WONDER_WOMAN_FAIL, CHEETAH_FAIL, WrapMode.Once, OnFailFinished);
        }
        
        private void PlayAnimation(string wonderWomanAnimationKey, string cheetahAnimationKey, WrapMode wrapMode, System.Action<string> onFinishedAction)
        {
            m_WonderWomanAnimator.Stop();
            m_CheetahAnimator.Stop();

            var parameters = new Hashtable();
            parameters[LandanoAnimator.eAnimationParameters.WRAP_MODE] = wrapMode;
            m_WonderWomanAnimator.Play(wonderWomanAnimationKey, parameters);

            // The callback is added after the first Play call, so only the cheetah clip reports
            // its end. Idle passes null, so it reports nothing.
            if (onFinishedAction != null)
            {
                parameters[LandanoAnimator.eAnimationParameters.CLIP_ENDED_CALLBACK] = onFinishedAction;
            }

            m_CheetahAnimator.Play(cheetahAnimationKey, parameters);
        }
    }
}
