/*
 * Success state for the roof game. On begin it plays the catch sound, stops the looping run sound,
 * plays the losing animation on the enemy animator and a looping win animation on the character.
 * Over the first part of the state it slides the character's anchor forward while braking to a
 * stop. The animators and anchor are fetched in ResetState and dropped in ReleaseState, so
 * ResetState must run before OnBegin.
 */
using TelraTia.Extensions;
using TelraTia.LandanoAnimations;
using UnityEngine;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
    public class BatGirlWalkOnRoofSuccessState : MicroGameSuccessState
    {
        const string SUCCESS_AUDIO_EVENT = "CYLAVEL_BgRR_Catch";

        const string HARLEY_LOSE_ANIMATION_NAME = "Catch";
        const string BAT_GIRL_WIN_ANIMATION_NAME = "Win";

        const float SLOW_RATIO_DURATION = 0.4f;

        LandanoAnimator m_HarleyAnimator = null;
        LandanoAnimator m_BatGirlAnimator = null;
        Transform m_BatGirlAnchor = null;

        Vector3 m_StartLocalPosition = Vector3.zero;

        public override void ResetState()
        {
            base.ResetState();

            // The lookups below are keyed by the string hash codes of the asset name and of the
            // type's name.
            int cachedTypeAsset = typeof(LandanoAnimator).ToString().GetHashCode();
            m_HarleyAnimator = m_MicroGameContext.MicroGameVisual.GetAsset("EnemyAnimator".GetHashCode(), cachedTypeAsset) as LandanoAnimator;
            m_BatGirlAnimator = m_MicroGameContext.MicroGameVisual.GetAsset("CharacterAnimator".GetHashCode(), cachedTypeAsset) as LandanoAnimator;
            m_BatGirlAnchor = m_MicroGameContext.MicroGameVisual.GetAsset<AssetData>("CharacterAnchor").transform;
        }

        public override void ReleaseState()
        {
            base.ReleaseState();

            m_HarleyAnimator = null;
            m_BatGirlAnimator = null;
            m_BatGirlAnchor = null;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = SUCCESS_AUDIO_EVENT,
            });

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = BatGirlWalkOnRoofCharacter.RUN_AUDIO_EVENT,
            });

            m_HarleyAnimator.Play(HARLEY_LOSE_ANIMATION_NAME);

            m_BatGirlAnimator.Speed = 1.0f;
            m_BatGirlAnimator.Play(BAT_GIRL_WIN_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);

            // Captured at begin; the slide in UpdateState is measured from this position.
            m_StartLocalPosition = m_BatGirlAnchor.localPosition;
        }

        public override void UpdateState()
        {
            base.UpdateState();

            // Moves only during the first 40% of the state timer; afterwards the anchor stays
            // where the last update left it.
            if (m_StateTimer.Ratio < SLOW_RATIO_DURATION)
            {
                float startSpeed = ((TapToJumpContext) m_MicroGameContext).Speed;
                // Constant deceleration that brings the speed to 0 at 0.4 of the state time.
                // Example: speed 500 and a 2 second state give a = −500 / 0.8 = −625. At 0.8
                // seconds the anchor has moved 500 × 0.8 − 0.5 × 625 × 0.64 = 200 units.
                float deceleration = -startSpeed / (m_StateTimer.StartTime * SLOW_RATIO_DURATION);
                float timeElapsed = m_StateTimer.TimeSpent;

                Vector3 position = m_StartLocalPosition;
                position.x += startSpeed * timeElapsed + (0.5f * deceleration * timeElapsed * timeElapsed);

                m_BatGirlAnchor.localPosition = position;
            }
        }
    }
}
