/*
 * Runner character for the roof game. It jumps by playing a jump animation whose speed is fitted
 * to the time needed to cover the jump distance, and it moves its anchor along x from the
 * animation's own playback time. Initialize registers it as an observer of the animator. When the
 * animator reports that the jump animation ended, OnNotify resumes running either at once or after
 * the jump timer runs out. Release unregisters it. A fail callback handed to Jump fires once the
 * jump clip passes a fixed time. Run, jump and land sound events follow the switches between
 * running, jumping and failing.
 */
using UnityEngine;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.GameFX;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;
using TelraTia.DataStructures;
using TelraTia.Utilities;
using TelraTia.Extensions;
using TelraTia.LandanoAnimations;

namespace Landano.CYLAVEL.MicroGames
{
    public class BatGirlWalkOnRoofCharacter : TapToJumpCharacter
    {
        /// <summary>
        /// These names are public because this game's fail, intro and success states reuse them.
        /// </summary>
        public const string RUN_ANIMATION_NAME = "RunCycle";

        public const string JUMP_ANIMATION_NAME = "Jump";

        public const string RUN_AUDIO_EVENT = "CYLAVEL_BgRR_Run";

        public const string JUMP_AUDIO_EVENT = "CYLAVEL_BgRR_Jump";

        public const string LAND_AUDIO_EVENT = "CYLAVEL_BgRR_Land";

        /// <summary>
        /// Horizontal jump motion starts 1/15 ≈ 0.067 seconds into the jump clip and ends at 0.5
        /// seconds; UpdateCharacter interpolates between the two.
        /// </summary>
        const float JUMP_START_MOVING_TIME = 1f / 15f;

        const float JUMP_END_MOVING_TIME = 0.5f;

        /// <summary>
        /// Clip time, 29/60 ≈ 0.483 seconds, at which a pending fail callback fires.
        /// </summary>
        const float JUMP_FAIL_TIME = 29f / 60f;

        /// <summary>
        /// Two 1/60 second steps added to the clip length when the animation speed is fitted to the
        /// jump duration.
        /// </summary>
        const float JUMP_FRAME_SKIP = 2f / 60f;

        /// <summary>
        /// Set when the jump animation ends, so the next StartRunAnimation sends the land and run
        /// sounds once.
        /// </summary>
        bool m_PlayRunSFX = false;

        /// <summary>
        /// Advanced only in Update. Jump starts it for half the jump duration, and OnNotify may
        /// restart it to hold the run animation back.
        /// </summary>
        Timer m_JumpAnimationTimer = new Timer(0f);
        /// <summary>
        /// Overwritten by Initialize with half the jump duration.
        /// </summary>
        float m_JumpTimerDuration = 0.1f;

        /// <summary>
        /// OnFailed clears this to stop StartRunAnimation from sending sounds after a fail;
        /// Initialize sets it again.
        /// </summary>
        bool m_IsAlive = true;

        public override bool CanJump
        {
            // A new jump is refused while the jump animation is still playing, on top of the base
            // rules.
            get => !m_CharacterAnimator.IsPlaying(JUMP_ANIMATION_NAME) && base.CanJump;
        }

        protected override string RunCycleAnimationName 
        {
            get => RUN_ANIMATION_NAME;
        }

        void Update()
        {
            // Unity calls this each frame; it is the only place the jump timer advances.
            m_JumpAnimationTimer.Update();
        }

        public override void Initialize(Transform characterAnchor, LandanoAnimator characterAnimator, float speed, float jumpDistance)
        {
            base.Initialize(characterAnchor, characterAnimator, speed, jumpDistance);

            m_IsAlive = true;

            // Worked example: a jump distance of 300 at speed 600 gives a 0.5 second jump. A speed
            // of 0 makes this infinite, and the animation speed below becomes 0.
            float jumpDuration = m_JumpDistance / speed;

            // Speed is (clip length + 2/60) / jump duration, so the lengthened clip spans the
            // whole jump. A 0.5 second clip over a 0.5 second jump gives 0.533 / 0.5 ≈ 1.07.
            m_JumpParameters[LandanoAnimator.eAnimationParameters.SPEED] = (m_CharacterAnimator.GetAnimationClipLength(JUMP_ANIMATION_NAME) + JUMP_FRAME_SKIP) / jumpDuration;
            m_JumpTimerDuration = jumpDuration * 0.5f;

            // Stopping and resuming the animator, then zeroing the anchor's local y, undoes any
            // vertical offset such as the one the fail state adds.
            m_CharacterAnimator.Stop();
            m_CharacterAnimator.ResumeAnimation();

            var localPosition = m_CharacterAnchor.localPosition;
            localPosition.y = 0f;
            m_CharacterAnchor.localPosition = localPosition;

            // Pairs with UnregisterObserver in Release. OnNotify only reacts when the notifying
            // animator is m_CharacterAnimator.
            characterAnimator.RegisterObserver(this);
        }

        public override void UpdateCharacter(float localX)
        {
            base.UpdateCharacter(localX);

            var localPosition = m_CharacterAnchor.localPosition;

            if (m_CharacterAnimator.IsPlaying(JUMP_ANIMATION_NAME))
            {
                // Layer 0's normalizedTime times the clip length gives the elapsed clip time in
                // seconds. Its integer part counts loops, so this can exceed the clip length.
                float s = m_CharacterAnimatorComponent.GetCurrentAnimatorStateInfo(0).normalizedTime;

                float time = s * m_CharacterAnimator.GetAnimationClipLength(JUMP_ANIMATION_NAME);

                // The callback is cleared before it is called, so it fires at most once per jump.
                // The method returns without moving the anchor on that frame.
                if (m_OnJumpFail != null && time >= JUMP_FAIL_TIME)
                {
                    var localOnJumpFail = m_OnJumpFail;

                    m_OnJumpFail = null;

                    localOnJumpFail();

                    return;
                }

                // Worked example: at clip time 0.283 seconds, ratio = (0.283 − 0.067) / (0.5 −
                // 0.067) ≈ 0.5, so x is halfway through the jump. The ratio is clamped to 0 before
                // 0.067 seconds and to 1 after 0.5 seconds.
                float ratio = Mathf.Clamp01((time - JUMP_START_MOVING_TIME) / (JUMP_END_MOVING_TIME - JUMP_START_MOVING_TIME));

                localPosition.x = m_JumpStartPositionX + m_JumpDistance * ratio;
            }
            else
            {
                // While running, x simply follows the value the caller passes in.
                localPosition.x = localX;
            }
            
            m_CharacterAnchor.localPosition = localPosition;
        }

        public override void Jump(System.Action onJumpFail, float jumpStartPositionX, float nextGapPosition, float jumpZoneWidth)
        {
            base.Jump(onJumpFail, jumpStartPositionX, nextGapPosition, jumpZoneWidth);

            // The old callback is cleared so a timer rearmed at a previous jump's end cannot start
            // the run animation during this jump.
            m_JumpAnimationTimer.m_OnDone = null;
            m_JumpAnimationTimer.Start(m_JumpTimerDuration);

            m_CharacterAnimator.Stop();
            m_CharacterAnimator.Play(JUMP_ANIMATION_NAME, m_JumpParameters);

            // Used by UpdateCharacter as the x origin that the jump distance is added to.
            m_JumpStartPositionX = jumpStartPositionX;
            m_OnJumpFail = onJumpFail;

            // The looping run sound is stopped before the jump sound is dispatched.
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = RUN_AUDIO_EVENT,
            });

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = JUMP_AUDIO_EVENT,
            });
        }

        public override void OnNotify(ISubject aSubject, object aArgs)
        {
            base.OnNotify(aSubject, aArgs);

            if (aSubject is LandanoAnimator && (aSubject as LandanoAnimator) == m_CharacterAnimator)
            {
                if (aArgs is sNotification)
                {
                    // Deal with any events in the animator.

                    sNotification notification = (sNotification) aArgs;

                    if (notification.Key.CompareTo("ON_ANIMATION_ENDED") == 0)
                    {
                        // args[1] is read as the ended animation's name; only the jump animation
                        // ending is handled.
                        if (((string) notification.args[1]).CompareTo(JUMP_ANIMATION_NAME) == 0)
                        {
                            m_PlayRunSFX = true;

                            // If half the jump duration has already passed, running resumes at
                            // once. Otherwise the timer restarts with its remaining time and calls
                            // StartRunAnimation when done. Example: a 0.5 second jump gives a 0.25
                            // second timer; if the clip ends at 0.2 seconds, running resumes about
                            // 0.05 seconds later.
                            if (m_JumpAnimationTimer.IsDone)
                            {
                                StartRunAnimation();
                            }
                            else
                            {
                                float forceStopTime = m_JumpAnimationTimer.TimeLeft;
                                m_JumpAnimationTimer.Start(forceStopTime);
                                m_JumpAnimationTimer.m_OnDone = StartRunAnimation;
                            }
                        }
                    }
                }
            }
        }

        public override void Release()
        {
            // Unregisters before the base release, matching the registration in Initialize.
            m_CharacterAnimator.UnregisterObserver(this);
            
            base.Release();
        }

        public override void OnFailed()
        {
            // Cleared first so that no later StartRunAnimation sends land or run sounds.
            m_IsAlive = false;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = RUN_AUDIO_EVENT,
            });

            base.OnFailed();
        }

        public override void StartRunAnimation()
        {
            base.StartRunAnimation();

            // The flag set when a jump ends is consumed here, so land and run sounds play once per
            // landing. After a fail they are skipped and the flag stays set.
            if (m_PlayRunSFX && m_IsAlive)
            {
                m_PlayRunSFX = false;

                GameEventDispatcher.DispatchEvent(new SFXAudioEvent
                {
                    Key = LAND_AUDIO_EVENT,
                });

                GameEventDispatcher.DispatchEvent(new SFXAudioEvent
                {
                    Key = RUN_AUDIO_EVENT,
                });
            }
        }
    }
}
