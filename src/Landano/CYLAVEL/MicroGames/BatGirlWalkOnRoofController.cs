/*
 * Controller for the roof game that drives a run-in intro before play. During set-up it works out
 * how long the character takes to run, at the configured speed, from the screen's left edge to its
 * playing position. UpdateIntro then moves the level and the character by the ratios the intro
 * state passes in. On failure it stops the city ambience loop, runs the base failure handling and
 * then notifies the character.
 */
using UnityEngine;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameFX;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.MicroGames
{
    public class BatGirlWalkOnRoofController : TapToJumpController
    {
        const string AMBIENCE_AUDIO_EVENT = "CYLAVEL_IG_Amb_CityExt";

        float m_IntroRunInDuration = 0f;

        public override string ConfigKey
        {
            get => "BatGirlWalkOnRoof";
        }

        public float IntroRunInDuration
        {
            get => m_IntroRunInDuration;
        }

        public void UpdateIntro(float levelRatio, float characterRatio)
        {
            UpdateLevel(levelRatio);
            UpdateCharacterIntro(characterRatio);
        }

        protected override void OnPostInitialize()
        {
            // Screen edge converted to the foreground layer's local x, the same space as
            // CharacterRightPosition.
            float screenStart = m_ForegroundLayer.GetLocalX(m_ScreenLeftEdge.position);
            float totalTravelDistance = m_ForegroundLayer.CharacterRightPosition - screenStart;
            float runSpeed = Singleton<ConfigLoader>.Instance.TapToJumpConfig.GetSpeed(m_DifficultyIndex, ConfigKey);

            // Worked example: 600 units of travel at a configured speed of 300 gives a 2 second
            // run-in. The intro state uses this as its run-in timer length, and a speed of 0 makes
            // it infinite.
            m_IntroRunInDuration = totalTravelDistance / runSpeed;

            m_Character.StartRunAnimation();

            UpdateLevel(1f);
        }

        protected override void OnFailed()
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = AMBIENCE_AUDIO_EVENT,
            });

            base.OnFailed();

            // The character is told only after the base failure handling has run.
            m_Character.OnFailed();
        }

        void UpdateCharacterIntro(float ratio)
        {
            float screenStart = m_ForegroundLayer.GetLocalX(m_ScreenLeftEdge.position);
            // Mathf.Lerp clamps the ratio to 0–1. A ratio of 0 puts the character at the screen's
            // left edge and 1 at CharacterRightPosition.
            float characterLocalPosition = Mathf.Lerp(screenStart, m_ForegroundLayer.CharacterRightPosition, ratio);

            m_Character.UpdateCharacter(characterLocalPosition);
        }
    }
}
