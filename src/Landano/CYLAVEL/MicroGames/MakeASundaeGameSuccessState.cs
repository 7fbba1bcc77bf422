/*
 * Plays the sundae success reaction inside a 1.55 s state, mirroring the fail state. After a 0.45
 * s wait, PunchCharacter punches the face's parent scale, swaps to the happy face, sends the
 * happy-customer sound and starts a 0.6 s timer that triggers the generic success animation. Both
 * timers advance only in UpdateState. ResetState fetches the face sprite and resets the timers,
 * while ReleaseState only drops the reference.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MicroGames
{
    public class MakeASundaeGameSuccessState : MicroGameSuccessState
    {
        private const string HAPPY_CUSTOMER_EVENT = "HAPPY_CUSTOMER_EVENT";

        [SerializeField]
        private PlayableAsset m_PlayableAsset;

        private Transform m_SpeechBubble;

        private LandanoSprite m_FaceSprite;

        private Timer m_FaceTimer = new Timer(0);
        private Timer m_TweenWaitTimer = new Timer(0);

        protected override float StateDuration { get { return 1.55f; } }

        protected override void Awake()
        {
            base.Awake();
            m_FaceTimer.m_OnDone = TriggerGenericSuccessAnimation;
            m_TweenWaitTimer.m_OnDone = PunchCharacter;
        }

        public override void ResetState()
        {
            var visuals = (m_CurrentContext as MicroGameContext).MicroGameVisual;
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
            // Only the reference is cleared and the face is left as it is, so ResetState must run
            // again before PunchCharacter can use it.
            m_FaceSprite = null;
        }

        private void PunchCharacter()
        {
            m_FaceSprite.transform.parent.DOPunchScale(MakeASundaeHelper.CHARACTER_SCALING * Vector3.one,
                  MakeASundaeHelper.CHARACTER_TRANSITION_TIME, MakeASundaeHelper.CHARACTER_SCALING_VIBRATO, 0f);

            m_FaceSprite.SwitchSprite(MakeASundaeHelper.CHARACTER_HAPPY_FACE);

            m_FaceTimer.Start(MakeASundaeHelper.CHARACTER_FACE_ANIMATION_TIME);

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = HAPPY_CUSTOMER_EVENT });
        }
    }
}
