/*
 * Makes the chemistry class fail state start by playing an explosion animation from the game's
 * visuals. Halfway through the clip, a timer triggers the generic fail animation. The state's
 * length covers the whole clip plus 0.5 s.
 */
namespace Landano.CYLAVEL.MicroGames
{
    using UnityEngine;

    public class ChemistryClassFailState : MicroGameFailState
    {
        public const string EXPLOSION_ANIMATOR_NAME = "Boom_Explosion";

        private const float GENERIC_FAIL_DURATION = 0.5f;

        private Animation m_ExplosionAnimator;

        private Timer m_ExplosionTimer = new Timer(0, false);

        protected override float StateDuration
        {
            get
            {
                float duration = GENERIC_FAIL_DURATION;

                if (m_ExplosionAnimator != null)
                {
                    // Example: a 2 s clip gives a 2.5 s state; with no animation loaded, only 0.5
                    // s.
                    duration += m_ExplosionAnimator.clip.length;
                }

                return duration;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Wired once in Awake, so OnBegin only has to start the timer.
            m_ExplosionTimer.m_OnDone = TriggerGenericFailAnimation;
        }

        public override void UpdateState()
        {
            base.UpdateState();

            m_ExplosionTimer.Update();
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_ExplosionAnimator.gameObject.SetActive(true);

            m_ExplosionAnimator.Play();

            // Example: a 2 s clip fires TriggerGenericFailAnimation 1 s in.
            m_ExplosionTimer.Start(m_ExplosionAnimator.clip.length / 2);
        }

        public override void ResetState()
        {
            // The animation is looked up before base.ResetState runs, and it is fetched again each
            // reset.
            m_ExplosionAnimator = m_MicroGameContext.MicroGameVisual.GetAsset<Animation>(EXPLOSION_ANIMATOR_NAME);

            base.ResetState();
        }

        public override void ReleaseState()
        {
            base.ReleaseState();

            // The reference is dropped after base.ReleaseState runs, and StateDuration falls back
            // to 0.5 s until the next reset.
            m_ExplosionAnimator = null;
        }
    }
}
