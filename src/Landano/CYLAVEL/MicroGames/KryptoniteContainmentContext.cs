/*
 * Context for the laser-shooting microgame. ResetMicroGame looks up the laser particle system and
 * line renderer in the visual, hides the particles and empties the line. The success and fail
 * states call InitializeLaser once and then UpdateLaser each update with a growing ratio. The
 * particles travel from the aim pivot toward the end point first, and the line follows one ratio
 * unit behind. Leaving the play state hides the aim pivot and aim location, and the hand hint
 * starts from a serialized transform.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.Motion;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MicroGames;

using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class KryptoniteContainmentContext : MicroGameContext
    {
        /// <summary>
        /// The line is drawn as this many evenly spaced points along one straight segment.
        /// </summary>
        private const int LINE_RENDERER_NUM_POINTS = 20;
                
        private static class VisualNames 
        {
            public const string LASER_PARTICLES_NAME = "LaserParticles";

            public const string LASER_LINE_NAME = "LaserLine";
        }

        [SerializeField]
        private Transform m_HandHintLocation;

        private ParticleSystem m_LaserParticles;

        private LineRenderer m_LaserLine;

        private Vector3 m_LaserStartPosition;

        private Vector3 m_LaserEndPosition;

        public override void ResetMicroGame()
        {
            base.ResetMicroGame();

            m_LaserParticles = m_MicroGameVisual.GetAsset<ParticleSystem>( VisualNames.LASER_PARTICLES_NAME );
            m_LaserParticles.gameObject.SetActive( false );

            m_LaserLine = m_MicroGameVisual.GetAsset<LineRenderer>(VisualNames.LASER_LINE_NAME);

            // Zero points hides the line until InitializeLaser sets the count.
            m_LaserLine.positionCount = 0;
        }

        public override void ReleaseMicroGame()
        {
            base.ReleaseMicroGame();
            m_LaserParticles = null;
            m_LaserLine = null;
        }

        /// <summary>
        /// Initializes the shoot laser mechanic
        /// </summary>
        public void InitializeLaser( bool success )
        {
            m_LaserStartPosition = m_MicroGameVisual.GetAsset<Transform>( AimAndShootController.VisualNames.AIM_PIVOT_NAME ).position;
            // The laser runs from the aim pivot to the aim location.
            m_LaserEndPosition = m_MicroGameVisual.GetAsset<Transform>( AimAndShootController.VisualNames.AIM_LOCATION_NAME ).position;
            
            if ( success )
            {
                // On success only the end x snaps to the target collider's centre, keeping the aim
                // y; for example, aim at (3, 4) and a target centred at x 5 give an end of (5, 4).
                m_LaserEndPosition.x = m_MicroGameVisual.GetAsset<BoxCollider2D>( AimAndShootController.VisualNames.TARGET_NAME ).bounds.center.x;
            }

            m_LaserParticles.gameObject.SetActive( true );

            m_LaserLine.positionCount = LINE_RENDERER_NUM_POINTS;

            // Ratio 0 puts the particles at the start point.
            UpdateLaser(0);
        }

        public void UpdateLaser(float ratio)
        {
            float controlledRatio = Mathf.Clamp01( ratio );
            // Clamped, so the particles reach the end at ratio 1 and stay there.
            Vector3 laserParticlesPos = Vector3.Lerp( m_LaserStartPosition, m_LaserEndPosition, controlledRatio );
            laserParticlesPos.z = m_LaserParticles.transform.position.z;
            m_LaserParticles.transform.position = laserParticlesPos;

            // The line end lags by one unit: at ratio 1.5 the particles sit at the end while the
            // line reaches halfway, and it is full only at ratio 2.
            float delayedRatio = Mathf.Clamp01( ratio - 1f );
            Vector3 secondEnd = m_LaserLine.transform.InverseTransformPoint( Vector3.Lerp( m_LaserStartPosition, m_LaserEndPosition, delayedRatio ) );
            secondEnd.z = 0f;

            for ( int i = 0; i < LINE_RENDERER_NUM_POINTS; i++ )
            {
                // prog runs 0, 1/19, … 1, so the first point sits at the line's local origin and
                // the last at the lagged end.
                float prog = i / ( float )( LINE_RENDERER_NUM_POINTS - 1 );
                m_LaserLine.SetPosition( i, Vector3.Lerp( Vector3.zero, secondEnd, prog ) );
            }
        }

        public override void SetCurrentState( string stateId )
        {
            // Runs before base.SetCurrentState, while m_CurrentState is still the state being
            // left, so the aim visuals hide only when leaving play.
            if ( m_CurrentState != null && m_CurrentState.StateId == eMicroGameStateId.PLAY_STATE )
            {
                m_MicroGameVisual.GetAsset<Transform>( AimAndShootController.VisualNames.AIM_PIVOT_NAME ).gameObject.SetActive( false );
                m_MicroGameVisual.GetAsset<Transform>( AimAndShootController.VisualNames.AIM_LOCATION_NAME ).gameObject.SetActive( false );
            }

            base.SetCurrentState( stateId );
        }

        protected override void SetUpHandHint()
        {
            // The hint start is taken from the serialized transform before the base setup runs.
            m_HintStartLocation = m_HandHintLocation.position;
            base.SetUpHandHint();
        }

        public void TriggerParticles()
        {
            // Emits one particle per call.
            m_LaserParticles.Emit( 1 );
        }
    }
}
