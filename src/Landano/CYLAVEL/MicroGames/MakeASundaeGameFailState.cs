/*
 * Plays the sundae fail reaction inside a 1.55 s state. OnBegin starts a 0.45 s wait. When the
 * wait ends, PunchCharacter punches the face's parent scale, swaps to the sad face, sends the
 * sad-customer sound and starts a 0.6 s face timer that then triggers the generic fail animation.
 * That totals 1.05 s. Both timers advance only in UpdateState. ResetState fetches the face sprite
 * and resets the timers, and ReleaseState restores the regular face.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using DG.Tweening;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class MakeASundaeGameFailState : MicroGameFailState
    {
        private LandanoSprite m_FaceSprite;
        private const string SAD_CUSTOMER_EVENT = "SAD_CUSTOMER_EVENT";

        private Timer m_FaceTimer = new Timer(0);
        private Timer m_TweenWaitTimer = new Timer(0);

        protected override float StateDuration { get { return 1.55f; } }

        protected override void Awake()
        {
            base.Awake();
            // The callbacks are attached once in Awake; Reset and Start only rearm the timers.
            m_FaceTimer.m_OnDone = TriggerGenericFailAnimation;
            m_TweenWaitTimer.m_OnDone = PunchCharacter;
        }

        public override void ResetState()
        {
            var visuals = (m_CurrentContext as MicroGameContext).MicroGameVisual;
            // The face sprite is looked up again on every reset, and PunchCharacter and
            // ReleaseState depend on it.
            m_FaceSprite = visuals.GetAsset<LandanoSprite>(MakeASundaeHelper.CHARACTER_FACE_ASSET_NAME);

            m_FaceTimer.Reset();
            m_TweenWaitTimer.Reset();

            base.ResetState();
        }

        public override void OnBegin()
        {
            base.OnBegin();
            m_TweenWaitTimer.Start(MakeASundaeHelper.WAIT_FOR_SWAP_DURATION);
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
            m_FaceSprite.SwitchSprite(MakeASundaeHelper.CHARACTER_REGULAR_FACE);
        }

        private void PunchCharacter()
        {
            m_FaceSprite.transform.parent.DOPunchScale(MakeASundaeHelper.CHARACTER_SCALING * Vector3.one, 
                MakeASundaeHelper.CHARACTER_TRANSITION_TIME, MakeASundaeHelper.CHARACTER_SCALING_VIBRATO, 0f);

            m_FaceSprite.SwitchSprite(MakeASundaeHelper.CHARACTER_SAD_FACE);

            m_FaceTimer.Start(MakeASundaeHelper.CHARACTER_FACE_ANIMATION_TIME);

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = SAD_CUSTOMER_EVENT });
        }
    }
}
