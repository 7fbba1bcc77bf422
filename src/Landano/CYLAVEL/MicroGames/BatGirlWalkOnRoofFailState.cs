/*
 * Fail state for the roof game. It scales the fail timeline's playback by the square root of the
 * game speed relative to a base speed and plays a fall sound. It then poses the character
 * according to whether it ran into a gap or failed during a jump.
 */
using UnityEngine;
using UnityEngine.Playables;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameFX;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
    public class BatGirlWalkOnRoofFailState : TapToJumpFailState
    {
        const float JUMP_ANIMATION_OFFSET = 105f;

        const string ON_FALL_AUDIO_EVENT = "ON_FALL";

        public override void OnBegin()
        {
            base.OnBegin();

            float multiplyBy = ((TapToJumpContext) m_MicroGameContext).Speed / FAIL_ANIMATION_BASE_SPEED;

            // The square root softens the change: a game speed four times the base speed plays the
            // timeline twice as fast.
            multiplyBy = Mathf.Sqrt(multiplyBy);

            m_FailTimeline.playableGraph.GetRootPlayable(0).SetSpeed(multiplyBy);

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
            {
                Key = ON_FALL_AUDIO_EVENT,
            });

            // A mid-jump fail restarts the run animation and raises the anchor by 105 local units.
            // Running into a gap just freezes the current pose.
            if (!m_HasRanIntoGap)
            {
                m_CharacterAnimator.Stop();
                m_CharacterAnimator.Play(BatGirlWalkOnRoofCharacter.RUN_ANIMATION_NAME);
                m_CharacterAnchor.localPosition += Vector3.up * JUMP_ANIMATION_OFFSET;
            }
            else
            {
                m_CharacterAnimator.PauseAnimation();
            }
        }

        protected override void CheckIfRanIntoGap()
        {
            base.CheckIfRanIntoGap();

            // Replaces whatever the base set: a gap counts only when the jump animation was not
            // playing at the check.
            m_HasRanIntoGap = !m_CharacterAnimator.IsPlaying(BatGirlWalkOnRoofCharacter.JUMP_ANIMATION_NAME);
        }
    }
}
