/*
 * Chooses between two failure presentations for the lasso swing game. CheckIfRanIntoGap counts it
 * as a run into a gap when the character's animator was still moving; a jump leaves that speed at
 * 0 while airborne. ShowTimeline then loads the matching timeline asset. OnBegin either pauses the
 * character and plays a fall sound, or loops the shocked clip with an electrocution sound. Both
 * branches stop the looping run sound and set the timeline's playback speed.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MicroGames
{
    public class LassoSwingFailState : TapToJumpFailState
    {
        private const string SHOCKED_ANIMATION_NAME = "Shocked";

        private const string ON_FALL_AUDIO_EVENT = "CYLAVEL_BgRR_Fall";
        private const string FALL_BUBBLE_AUDIO_EVENT = "CYLAVEL_BgRR_Crash";
        private const string ELECTROCUTED_SFX = "CYLAVEL_SgSf_Electrocuted";

        [SerializeField]
        private PlayableAsset m_RunIntoGapAnimation = null;
        [SerializeField]
        private PlayableAsset m_ElectrocutedAnimation = null;

        public override void OnBegin()
        {
            base.OnBegin();

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = LassoSwingCharacter.RUN_AUDIO_EVENT
            });

            float timelineSpeed = 1f;
            if (m_HasRanIntoGap)
            {
                m_CharacterAnimator.PauseAnimation();
                // The fall timeline plays faster by the square root of the level speed over the
                // base speed. Example: a ratio of 4 plays it at 2×.
                timelineSpeed = ((TapToJumpContext)m_MicroGameContext).Speed / FAIL_ANIMATION_BASE_SPEED;

                //Fine Tune back speeds
                timelineSpeed = Mathf.Sqrt(timelineSpeed);

                GameEventDispatcher.DispatchEvent(new SFXAudioEvent
                {
                    Key = ON_FALL_AUDIO_EVENT
                });
            }
            else
            {
                m_CharacterAnimator.Play(SHOCKED_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
                // Restores the animator speed, which is 0 in the air, so the shocked loop plays.
                m_CharacterAnimator.Speed = 1f;

                GameEventDispatcher.DispatchEvent(new SFXAudioEvent
                {
                    Key = ELECTROCUTED_SFX
                });
            }

            m_FailTimeline.playableGraph.GetRootPlayable(0).SetSpeed(timelineSpeed);
        }

        public void PlayFallBubbleSFX()
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = FALL_BUBBLE_AUDIO_EVENT
            });
        }

        protected override void CheckIfRanIntoGap()
        {
            m_HasRanIntoGap = m_CharacterAnimator.Speed != 0f;
        }

        protected override void ShowTimeline()
        {
            if (m_HasRanIntoGap)
            {
                m_FailTimeline.playableAsset = m_RunIntoGapAnimation;
            }
            else
            {
                m_FailTimeline.playableAsset = m_ElectrocutedAnimation;
            }

            base.ShowTimeline();
        }
    }
}
