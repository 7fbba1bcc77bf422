/*
 * Plays the memory game's failure reaction on the face sprite. After OnBegin, a short wait runs;
 * then PunchCharacter punch-scales the face's parent transform, swaps in the sad face, dispatches
 * a sad customer sound event and starts the face timer. When the face timer finishes, the base
 * class's generic fail animation is triggered. Both timers advance only inside UpdateState, so
 * they rely on the state machine calling it each frame. ResetState must run before OnBegin because
 * it fetches the face sprite that PunchCharacter and ReleaseState use.
 */
using UnityEngine;
using DG.Tweening;
using TelraTia.DataStructures;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.GameFX;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Scoring;
using TelraTia.Extensions;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Bat Girl's fail state through direct inheritance.
    /// </summary>
    public class BatGirlMemoryGameFailState : MicroGameFailState
    {
        const string SAD_CUSTOMER_EVENT = "SAD_CUSTOMER_EVENT";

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

        const string CHARACTER_SAD_FACE = "Barry_Face02";

        const string CHARACTER_FACE_ASSET_NAME = "NPC_Face";

        LandanoSprite m_FaceSprite = null;

        Timer m_FaceTimer = new Timer(0f);

        Timer m_TweenWaitTimer = new Timer(0f);

        protected override float StateDuration
        {
            // Totals 0.6 + 0.5 + 0.45 = 1.55 seconds. The generic fail animation is triggered at
            // 0.45 + 0.6 = 1.05 seconds, which leaves 0.5 seconds of the state after it.
            get => CHARACTER_FACE_ANIMATION_TIME + CHARACTER_TRANSITION_TIME + WAIT_FOR_SWAP_DURATION;
        }

        protected override void Awake()
        {
            base.Awake();
            // Callbacks are wired once here, so later Reset and Start calls only change timing.
            // The wait timer leads into PunchCharacter, and that starts the face timer whose
            // completion triggers the base fail animation.
            m_FaceTimer.m_OnDone = TriggerGenericFailAnimation;
            m_TweenWaitTimer.m_OnDone = PunchCharacter;
        }

        public override void ResetState()
        {
            // The as-cast yields null if the current context is not a MicroGameContext, and the
            // next line would then throw.
            AssetVisual sequenceVisuals = (m_CurrentContext as MicroGameContext).MicroGameVisual;

            m_FaceSprite = sequenceVisuals.GetAsset<LandanoSprite>(CHARACTER_FACE_ASSET_NAME);
            // Both timers are reset so a run left over from a previous round does not keep
            // counting into this one.
            m_FaceTimer.Reset();
            m_TweenWaitTimer.Reset();

            base.ResetState();
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // Nothing visible changes until this 0.45 second wait expires and calls
            // PunchCharacter.
            m_TweenWaitTimer.Start(WAIT_FOR_SWAP_DURATION);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            m_FaceTimer.Update();
            m_TweenWaitTimer.Update();
        }

        public override void ReleaseState()
        {
            base.ReleaseState();

            // Runs after the base release and puts the regular face back, so the sad face does not
            // carry into the next use of the sprite.
            m_FaceSprite.SwitchSprite(CHARACTER_REGULAR_FACE);
        }

        void PunchCharacter()
        {
            // The tween targets the face's parent transform, so everything under that parent
            // scales with it: up to 0.2 on each axis, vibrating 7 times over 0.5 seconds.
            m_FaceSprite.transform.parent.DOPunchScale(CHARACTER_SCALING * Vector3.one, CHARACTER_TRANSITION_TIME, CHARACTER_SCALING_VIBRATO, 0);
            m_FaceSprite.SwitchSprite(CHARACTER_SAD_FACE);
            // Starting the face timer here means the generic fail animation begins 0.6 seconds
            // after the face swap.
            m_FaceTimer.Start(CHARACTER_FACE_ANIMATION_TIME);
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = SAD_CUSTOMER_EVENT,
            });
        }
    }
}
