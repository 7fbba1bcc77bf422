namespace Landano.CYLAVEL.MicroGames
{
    using Landano.CYLAVEL.AudioSystem;
    using Landano.CYLAVEL.Common;
    using Landano.CYLAVEL.GameEvents;
    using UnityEngine;

    public class BeeAssemblySuccessState : MicroGameSuccessState
    {
        /// <summary>
        /// Constants
        /// </summary>
        private const float FLAPPING_TIME = 0.5f;

        private const string PARTICLE_EMITTER_NAME = "BeeAssemblyEmitter";
        private const string ON_TRANSFORM_EVENT = "ON_TRANSFORM_EVENT";

        /// <summary>
        /// Inspector fields
        /// </summary>
        [SerializeField] private BeeAssemblyPiecesController m_Controller;

        [SerializeField] private PuzzleMicroGamePieceFlasher m_PieceFlasher;

        /// <summary>
        /// Member variables
        /// </summary>
        private ParticleSystem m_Emitter;

        /// <summary>
        /// Starts with no duration; StopEmitter gives it FLAPPING_TIME when the emitter stops.
        /// </summary>
        private Timer m_FlapTimer = new Timer(0, false);

        protected override float StateDuration
        {
            get
            {
                if (m_SuccessTimeline != null)
                {
                    // The state lasts as long as the timeline plus the flapping tail, so a 2 s
                    // timeline gives a 2.5 s state.
                    return (float)m_SuccessTimeline.duration + FLAPPING_TIME;
                }
                return base.StateDuration;
            }
        }

        /// <summary>
        /// Reset the state and set up the transform emitter
        /// </summary>
        public override void ResetState()
        {
            // The emitter is looked up again on every reset because ReleaseState drops it;
            // StartEmitter and StopEmitter need ResetState to have run first.
            m_Emitter = m_MicroGameContext.MicroGameVisual.GetAsset<ParticleSystem>(PARTICLE_EMITTER_NAME);

            m_FlapTimer.Reset();

            base.ResetState();
        }

        public override void OnBegin()
        {
            m_PieceFlasher.ClearAll();
            m_Controller.AddRenderersToFade();

            // Assigned on each begin, so the generic success animation runs FLAPPING_TIME after
            // StopEmitter.
            m_FlapTimer.m_OnDone = TriggerGenericSuccessAnimation;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = ON_TRANSFORM_EVENT });

            base.OnBegin();
        }

        /// <summary>
        /// Timer update
        /// </summary>
        public override void UpdateState()
        {
            m_FlapTimer.Update();

            base.UpdateState();
        }

        /// <summary>
        /// Clean up
        /// </summary>
        public override void ReleaseState()
        {
            m_Emitter = null;

            base.ReleaseState();
        }

        /// <summary>
        /// Start the particle emitter going crazy
        /// </summary>
        public void StartEmitter()
        {
            m_Emitter.Play();
        }

        /// <summary>
        /// Stop the emitter and get ready to transition to next state
        /// </summary>
        public void StopEmitter()
        {
            m_Emitter.Stop();
            // Success only moves on after this timer finishes, so StopEmitter has to be called
            // (from the timeline) for the generic animation to play.
            m_FlapTimer.Start(FLAPPING_TIME);
        }
    }
}
