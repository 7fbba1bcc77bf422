/*
 * Result state for a lost round of the laser microgame. OnBegin asks the play state whether its
 * timer ran out. If it did not, the laser fires toward the aim point without snapping to the
 * target, and the laser sound plays. UpdateState then redraws it from m_LaserRatio, and the
 * timeline is shown. After a timeout none of this happens, and the generic begin animation is
 * enabled instead.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MicroGames;

using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class KryptoniteContainmentFailState : MicroGameFailState
    {
        private const string LASER_SFX = "CYLAVEL_SgKry_Laser";

        [SerializeField]
        private float m_LaserRatio;

        private KryptoniteContainmentContext KryptoniteContext
        {
            get
            {
                return ( KryptoniteContainmentContext )m_MicroGameContext;
            }
        }

        private bool m_HasFiredShot;

        public override void ResetState()
        {
            base.ResetState();

            m_LaserRatio = 0f;
        }

        public override void OnBegin()
        {
            // A round that ended with time left gives HasTimerExpired false, so m_HasFiredShot is
            // true; a timeout makes it false.
            m_HasFiredShot = !( ( MicroGamePlayState )m_MicroGameContext.GetState( eMicroGameStateId.PLAY_STATE ) ).HasTimerExpired;

            if ( m_HasFiredShot )
            {
                KryptoniteContext.InitializeLaser( success: false );
                
                GameEventDispatcher.DispatchEvent( new SFXAudioEvent() { Key = LASER_SFX } );
            }

            // Set before base.OnBegin runs, so it applies to this begin; it is true only after a
            // timeout.
            m_TriggerGenericAnimationOnBegin = !m_HasFiredShot;
            
            base.OnBegin();
        }

        public override void UpdateState()
        {
            base.UpdateState();

            if (m_HasFiredShot)
            {
                // Redrawn each update from whatever m_LaserRatio holds.
                KryptoniteContext.UpdateLaser( m_LaserRatio );
            }
        }

        protected override void ShowTimeline()
        {
            // The timeline is shown only when the laser was fired.
            if ( m_HasFiredShot )
            {
                base.ShowTimeline();
            }
        }
    }
}
