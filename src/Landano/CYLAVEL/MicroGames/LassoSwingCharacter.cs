/*
 * Drives the player character in a tap-to-jump lasso swing game. While running, the character
 * follows the scrolling level. On each jump it crouches, flies along a parabola between a start
 * and an end x, then plays the swing clip. Jump works out the landing point, the crouch speed and
 * the airborne time. While the run animation sits at speed 0, UpdateCharacter calls UpdateJump
 * each frame, which lands the character and then either resumes running or calls the fail
 * callback. The animator's swing-end notification, StartRunAnimation and OnFailed share the alive
 * and run-sound flags that decide when the run sounds play.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using TelraTia.LandanoAnimations;
using System;
using System.Collections;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class LassoSwingCharacter : TapToJumpCharacter
    {
        private const string RUN_ANIMATION_NAME = "Run Cycle";
        private const string SWING_ANIMATION_NAME = "Jump";
        private const string CROUCH_ANIMATION_NAME = "Crouch";
        private const string SUCCESS_ANIMATION_NAME = "Victory";

        public const string RUN_AUDIO_EVENT = "CYLAVEL_BgRR_Run";
        public const string JUMP_AUDIO_EVENT = "CYLAVEL_WwRr_Jump";
        public const string LAND_AUDIO_EVENT = "CYLAVEL_WwRr_Land";
        private const string CATCH_SFX = "CYLAVEL_WwRr_Catch";

        private float m_LevelSpeed;
        private float m_JumpEndPosition;
        private float m_CurrentJumpTime;
        /// <summary>
        /// Parameters for the crouch clip; only the SPEED entry is used. Awake seeds it so
        /// CrouchCurrentDuration can cast it before Initialize runs.
        /// </summary>
        private Hashtable m_CrouchParameters = new Hashtable();

        private bool m_PlayRunSFX;

        protected override string RunCycleAnimationName { get { return RUN_ANIMATION_NAME; } }
        /// <summary>
        /// Blocks a new jump while the swing or crouch clip plays or the animator speed is 0, which
        /// is the state Jump leaves the run animation in until landing.
        /// </summary>
        public override bool CanJump { get { return !m_CharacterAnimator.IsPlaying(SWING_ANIMATION_NAME) && !m_CharacterAnimator.IsPlaying(CROUCH_ANIMATION_NAME) && m_CharacterAnimator.Speed != 0f && base.CanJump; } }
        /// <summary>
        /// Crouch clip length at the normal run speed; Jump compares half the jump time against it.
        /// </summary>
        private float CrouchBaseDuration { get { return m_CharacterAnimator.GetAnimationClipLength(CROUCH_ANIMATION_NAME) / m_RunAnimationSpeed; } }
        /// <summary>
        /// Crouch clip length at the speed Jump last stored, so it is the time spent crouching
        /// before lift-off.
        /// </summary>
        private float CrouchCurrentDuration { get { return m_CharacterAnimator.GetAnimationClipLength(CROUCH_ANIMATION_NAME) / (float)m_CrouchParameters[LandanoAnimator.eAnimationParameters.SPEED]; } }

        private float m_RunAnimationSpeed = 1.0f;

        private const float A = -0.005f; //also known as "a"
        /// <summary>
        /// b and c shape Parabola so its height is 0 at both ends of the jump, with peak c at the
        /// midpoint b. Example: start 0 and end 200 give b = 100 and c = -(100² × -0.005) = 50.
        /// </summary>
        private float b { get { return (m_JumpStartPositionX + m_JumpEndPosition) / 2f; } }
        private float c { get { return -(Mathf.Pow((m_JumpEndPosition - m_JumpStartPositionX) / 2, 2.0f) * A); } }

        public const float SWING_DISTANCE = 700f;

        private bool m_IsAlive = true;

        protected override void Awake()
        {
            base.Awake();
            m_CrouchParameters.Add(LandanoAnimator.eAnimationParameters.SPEED, 1f);
        }

        public override void Initialize(Transform characterAnchor, LandanoAnimator characterAnimator, float speed, float jumpDistance)
        {
            base.Initialize(characterAnchor, characterAnimator, speed, jumpDistance);
            m_IsAlive = true;
            m_LevelSpeed = speed;

            //Initialize animation parameters
            m_RunAnimationSpeed = (float)m_RunParameters[LandanoAnimator.eAnimationParameters.SPEED];
            // The crouch starts at the run speed; Jump may raise it for short jumps.
            m_CrouchParameters[LandanoAnimator.eAnimationParameters.SPEED] = m_RunAnimationSpeed;

            float swingDuration = SWING_DISTANCE / speed;
            // Scales the swing clip so it lasts as long as the level takes to scroll
            // SWING_DISTANCE. Example: speed 350 gives 2 s, so a 1 s clip plays at 0.5.
            m_JumpParameters[LandanoAnimator.eAnimationParameters.SPEED] = m_CharacterAnimator.GetAnimationClipLength(SWING_ANIMATION_NAME) / swingDuration;

            m_CharacterAnimator.Stop();
            m_CharacterAnimator.ResumeAnimation();
            // Subscribes to the animator notifications handled in OnNotify; Release unregisters.
            characterAnimator.RegisterObserver(this);
        }

        public override void UpdateCharacter(float localX)
        {
            base.UpdateCharacter(localX);

            Vector3 result = m_CharacterAnchor.localPosition;

            // The anchor moves only while the run animation plays, so during the crouch, swing or
            // victory clips it keeps its position. Speed 0 marks the airborne phase, because Jump
            // queues the run animation at speed 0.
            if (m_CharacterAnimator.IsPlaying(RUN_ANIMATION_NAME))
            {
                if (m_CharacterAnimator.Speed == 0f)
                {
                    result = UpdateJump(localX);
                }
                else
                {
                    result.x = localX;
                }
            }
            m_CharacterAnchor.localPosition = result;
        }

        public override void UpdateIntro(float localX)
        {
            base.UpdateIntro(localX);

            Vector3 result = m_CharacterAnchor.localPosition;
            result.x = localX;
            m_CharacterAnchor.localPosition = result;
        }

        public override void Jump(Action onJumpFail, float jumpStartPositionX, float nextGapPosition, float jumpZoneWidth)
        {
            base.Jump(onJumpFail, jumpStartPositionX, nextGapPosition, jumpZoneWidth);
            m_CharacterAnimator.Stop();

            m_JumpStartPositionX = jumpStartPositionX;
            // With no fail callback, the landing is m_JumpDistance past nextGapPosition. With one,
            // it is m_JumpDistance past the end of the jump zone.
            if (onJumpFail == null)
            {
                m_JumpEndPosition = nextGapPosition + m_JumpDistance;
            }
            else
            {
                m_JumpEndPosition = m_JumpStartPositionX + jumpZoneWidth + m_JumpDistance;
            }

            // Jump time is the landing distance divided by the scroll speed, matching how
            // UpdateJump turns scrolled distance back into time.
            float jumpDuration = (m_JumpEndPosition - jumpStartPositionX) / m_LevelSpeed;
            float halfJumpDuration = jumpDuration / 2f;

            float crouchSpeed = m_RunAnimationSpeed;
            // If the crouch at run speed would take more than half the jump, it is sped up to fill
            // exactly half. Example: speed 500 and distance 400 give 0.8 s; half is 0.4 s, so a
            // 0.6 s crouch clip plays at 1.5.
            if (halfJumpDuration < CrouchBaseDuration)
            {
                crouchSpeed = m_CharacterAnimator.GetAnimationClipLength(CROUCH_ANIMATION_NAME) / halfJumpDuration;
            }
            m_CrouchParameters[LandanoAnimator.eAnimationParameters.SPEED] = crouchSpeed;

            m_CharacterAnimator.Play(CROUCH_ANIMATION_NAME, m_CrouchParameters);

            // Airborne time is what remains after the crouch, read after the new crouch speed is
            // stored. In the example: 0.8 − 0.4 = 0.4 s.
            m_CurrentJumpTime = jumpDuration - CrouchCurrentDuration;

            m_OnJumpFail = onJumpFail;

            // Run speed 0 makes UpdateCharacter hand positioning to UpdateJump once the queued run
            // animation starts.
            QueueRunAnimation(0f);

            // Silences the looping run sound for the flight.
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = RUN_AUDIO_EVENT
            });

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = JUMP_AUDIO_EVENT
            });
        }

        public void PlaySuccessAnimation()
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = RUN_AUDIO_EVENT
            });

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = CATCH_SFX
            });

            m_CharacterAnimator.Play(SUCCESS_ANIMATION_NAME);
        }

        public override void StartRunAnimation()
        {
            base.StartRunAnimation();
            // The land and run sounds play only after OnNotify has flagged a swing end, once per
            // flag, and never after OnFailed.
            if (m_PlayRunSFX && m_IsAlive)
            {
                m_PlayRunSFX = false;

                GameEventDispatcher.DispatchEvent(new SFXAudioEvent
                {
                    Key = LAND_AUDIO_EVENT
                });

                GameEventDispatcher.DispatchEvent(new SFXAudioEvent
                {
                    Key = RUN_AUDIO_EVENT
                });
            }
        }

        public override void OnNotify(ISubject aSubject, object aArgs)
        {
            base.OnNotify(aSubject, aArgs);
            if (aSubject is LandanoAnimator && (aSubject as LandanoAnimator) == m_CharacterAnimator)
            {
                if (aArgs is sNotification)
                {
                    sNotification result = (sNotification)aArgs;
                    // Only the end of the swing clip on this character's own animator restarts the
                    // run loop sound and arms the landing sound for StartRunAnimation.
                    if (result.Key.CompareTo(LandanoAnimator.ON_ANIMATION_ENDED) == 0
                        && ((string)result.args[(int)LandanoAnimator.eNotificationArgs.ANIM_NAME]).CompareTo(SWING_ANIMATION_NAME) == 0)
                    {
                        if (m_IsAlive)
                        {
                            m_PlayRunSFX = true;

                            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
                            {
                                Key = RUN_AUDIO_EVENT
                            });
                        }
                    }
                }
            }
        }

        public override void OnFailed()
        {
            base.OnFailed();
            // Clearing m_IsAlive stops OnNotify and StartRunAnimation from restarting run sounds
            // until Initialize sets it again.
            m_IsAlive = false;
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = "STOP_LOOPING_SFX_EVENT",
                SFXToCancel = RUN_AUDIO_EVENT
            });
        }

        public override void Release()
        {
            // Pairs with the RegisterObserver call in Initialize.
            m_CharacterAnimator.UnregisterObserver(this);
            base.Release();
        }

        #region private methods

        private void QueueRunAnimation(float speed)
        {
            // StartRunAnimation runs one frame later and uses this speed.
            m_RunParameters[LandanoAnimator.eAnimationParameters.SPEED] = speed;
            DelayCall.ByOneFrame(StartRunAnimation);
        }

        private Vector3 UpdateJump(float localX)
        {
            Vector3 result = m_CharacterAnchor.localPosition;

            float jumpDistanceCovered = localX - m_JumpStartPositionX;
            // Elapsed jump time is recovered from how far the level has scrolled since the jump
            // start.
            float jumpTimeElapsedTime = jumpDistanceCovered / m_LevelSpeed;

            // The ratio stays 0 during the crouch, so the character holds the start x; it then
            // runs from 0 to 1 over m_CurrentJumpTime. Example: 300 units at 500 per s is 0.6 s,
            // and (0.6 − 0.4) / 0.4 = 0.5, which is the midpoint and the peak.
            float jumpTimeRatio = Mathf.Clamp01((jumpTimeElapsedTime - CrouchCurrentDuration) / m_CurrentJumpTime);
            if (jumpTimeRatio < 1f)
            {
                result.x = Mathf.Lerp(m_JumpStartPositionX, m_JumpEndPosition, jumpTimeRatio);
                result.y = Parabola(result.x);
            }
            else
            {
                // Landing snaps the character to the end point at ground height 0.
                result.x = m_JumpEndPosition;
                result.y = 0f;

                if (m_OnJumpFail != null)
                {
                    // A failing jump freezes the swing clip at speed 0.
                    m_JumpParameters[LandanoAnimator.eAnimationParameters.SPEED] = 0f;
                }

                m_CharacterAnimator.Play(SWING_ANIMATION_NAME, m_JumpParameters);

                // A clean landing resumes running at the normal speed.
                if (m_OnJumpFail == null)
                {
                    QueueRunAnimation(m_RunAnimationSpeed);
                }
                else
                {
                    // The callback is cleared before it runs, so it fires once per jump.
                    Action jumpFailCallback = m_OnJumpFail;
                    m_OnJumpFail = null;
                    jumpFailCallback();
                }
            }

            return result;
        }

        private float Parabola(float x)
        {
            // Downward-opening parabola (A is negative) over x in the level's local space.
            float result = Mathf.Pow(x - b, 2f) * A + c;
            return result;
        }

        #endregion
    }
}
