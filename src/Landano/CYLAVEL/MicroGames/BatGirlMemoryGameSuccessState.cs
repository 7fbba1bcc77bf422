/*
 * Plays the memory game's success reaction. ResetState fetches the face sprite from the current
 * micro game visual, and OnBegin starts a short wait. When the wait expires, PunchCharacter
 * punch-scales the face's parent transform, swaps in the happy face, dispatches a happy customer
 * sound event and starts the face timer. The face timer's completion triggers the base generic
 * success animation. Both timers advance only inside UpdateState, ResetState has to run before
 * OnBegin, and ReleaseState switches the face back to the regular sprite.
 */
using UnityEngine;
using DG.Tweening;
using TelraTia.DataStructures;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.GameFX;
using TelraTia.Extensions;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Bat Girl's success state through direct inheritance.
    /// </summary>
    public class BatGirlMemoryGameSuccessState : MicroGameSuccessState
    {
        const string HAPPY_CUSTOMER_EVENT = "HAPPY_CUSTOMER_EVENT";

        const float CHARACTER_FACE_ANIMATION_TIME = 0.6f;

        const float WAIT_FOR_SWAP_DURATION = 0.45f;

        /// <summary>
        /// The value that the sprite will scale in size
        /// </summary>
        const float CHARACTER_SCALING = 0.2f;

        /// <summary>
        /// The amount of times that the scaling tweening will play.
        /// </summary>
        const int CHARACTER_SCALING_VIBRATO = 7;

        const float CHARACTER_TRANSITION_TIME = 0.5f;

        const string CHARACTER_REGULAR_FACE = "Barry_Face01";

        const string CHARACTER_HAPPY_FACE = "Barry_Face03";

        const string CHARACTER_START_BODY = "Barry_Body01";

        const string CHARACTER_FACE_ASSET_NAME = "NPC_Face";

        [SerializeField]
        UnityEngine.Playables.PlayableAsset m_PlayableAsset = null;

        Transform m_SpeechBubble = null;

        LandanoSprite m_FaceSprite = null;

        Timer m_FaceTimer = new Timer(0f);

        Timer m_TweenWaitTimer = new Timer(0f);

        protected override float StateDuration
        {
            // Totals 0.6 + 0.5 + 0.45 = 1.55 seconds. The generic success animation is triggered
            // at 0.45 + 0.6 = 1.05 seconds, which leaves 0.5 seconds of the state after it.
            get => CHARACTER_FACE_ANIMATION_TIME + CHARACTER_TRANSITION_TIME + WAIT_FOR_SWAP_DURATION;
        }

        protected override void Awake()
        {
            base.Awake();
            // Callbacks are wired once, so Reset and Start later only change timing. The chain is
            // wait timer, then PunchCharacter, then face timer, then the generic success
            // animation.
            m_FaceTimer.m_OnDone = TriggerGenericSuccessAnimation;
            m_TweenWaitTimer.m_OnDone = PunchCharacter;
        }

        public override void ResetState()
        {
            // The as-cast yields null if the current context is not a MicroGameContext, and the
            // next line would then throw.
            AssetVisual sequenceVisuals = (m_CurrentContext as MicroGameContext).MicroGameVisual;

            m_FaceSprite = sequenceVisuals.GetAsset<LandanoSprite>(CHARACTER_FACE_ASSET_NAME);
            // Both timers are reset so nothing from a previous round keeps counting.
            m_FaceTimer.Reset();
            m_TweenWaitTimer.Reset();

            base.ResetState();
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // The face stays unchanged until this 0.45 second wait expires and calls
            // PunchCharacter.
            m_TweenWaitTimer.Start(WAIT_FOR_SWAP_DURATION);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            // The face timer is updated before the wait timer. On the frame the wait expires and
            // starts the face timer, the face timer is not updated again until the next call.
            m_FaceTimer.Update();
            m_TweenWaitTimer.Update();
        }

        public override void ReleaseState()
        {
            base.ReleaseState();

            // Runs after the base release so the happy face does not carry into the next use of
            // the sprite.
            m_FaceSprite.SwitchSprite(CHARACTER_REGULAR_FACE);
        }

        void PunchCharacter()
        {
            // The tween targets the face's parent transform, so everything under that parent
            // scales: up to 0.2 per axis, vibrating 7 times over 0.5 seconds.
            m_FaceSprite.transform.parent.DOPunchScale(CHARACTER_SCALING * Vector3.one, CHARACTER_TRANSITION_TIME, CHARACTER_SCALING_VIBRATO, 0);
            m_FaceSprite.SwitchSprite(CHARACTER_HAPPY_FACE);
            // The generic success animation follows 0.6 seconds after this face swap.
            m_FaceTimer.Start(CHARACTER_FACE_ANIMATION_TIME);
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = HAPPY_CUSTOMER_EVENT,
            });
        }
    }
}
