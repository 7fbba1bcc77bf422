/*
 * Result state for a won round of the laser microgame. ResetState looks up the jar, rope and
 * character sprites in the shared visual and restores the intact-rope and aiming sprites. It also
 * reads the jar's min and max height and parks the jar at min. OnBegin fires the laser snapped to
 * the target's centre and plays the laser sound. UpdateState then drives laser and jar from the
 * two serialized ratios, and the public SwitchToBurntRope and SwitchToSuperGirlWin swap sprites
 * for callers outside this class.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MicroGames;

using UnityEngine;


namespace Landano.CYLAVEL.MicroGames
{
    public class KryptoniteContainmentSuccessState : MicroGameSuccessState
    {
        private static class VisualNames
        {
            public const string ROPE_NAME = "RopeSprite";

            public const string JAR_NAME = "JarSprite";

            public const string SUPER_GIRL_NAME = "SuperGirlSprite";
        }

        private const string ROPE_SPRITE_NAME = "Rope";

        private const string BURNT_ROPE_SPRITE_NAME = "Rope_Burnt";

        private const string SUPER_GIRL_AIMING_SPRITE_NAME = "SupergirlAiming";

        private const string SUPER_GIRL_SUCCESS_SPRITE_NAME = "SupergirlVictory";

        private const string JAR_MIN_DATA_NAME = "Min";

        private const string JAR_MAX_DATA_NAME = "Max";

        private const string LASER_SFX = "CYLAVEL_SgKry_Laser";

        private const string SUCCESS_SFX = "CYLAVEL_SgKry_Success";

        [SerializeField]
        private float m_LaserRatio;

        [SerializeField]
        private float m_ContainerRatio;

        private AssetData m_Jar;

        private LandanoSprite m_Rope;

        private LandanoSprite m_SuperGirl;

        private MinMaxFloat m_JarMinMax;

        private KryptoniteContainmentContext KryptoniteContext
        {
            get
            {
                return ( KryptoniteContainmentContext )m_MicroGameContext;
            }
        }

        public override void ResetState()
        {
            base.ResetState();

            // Assets are looked up again on each reset, so a fresh visual is picked up each round.
            m_Jar = m_MicroGameContext.MicroGameVisual.GetAsset< AssetData >( VisualNames.JAR_NAME );
            m_Rope = m_MicroGameContext.MicroGameVisual.GetAsset< LandanoSprite >( VisualNames.ROPE_NAME );
            m_Rope.CurrentSprite = ROPE_SPRITE_NAME;

            m_SuperGirl = m_MicroGameContext.MicroGameVisual.GetAsset< LandanoSprite >( VisualNames.SUPER_GIRL_NAME );
            m_SuperGirl.CurrentSprite = SUPER_GIRL_AIMING_SPRITE_NAME;

            // The jar's height range comes from its Min and Max data values, with 0f passed as the
            // fallback for each.
            m_JarMinMax = new MinMaxFloat( m_Jar.GetFloatValue( JAR_MIN_DATA_NAME, 0f ), m_Jar.GetFloatValue( JAR_MAX_DATA_NAME, 0f ) );

            m_LaserRatio = 0f;
            m_ContainerRatio = 0f;

            // Puts the jar at its Min height before the state begins.
            UpdateJar( 0f );
        }

        public override void OnBegin()
        {
            base.OnBegin();

            KryptoniteContext.InitializeLaser( success: true );

            GameEventDispatcher.DispatchEvent( new SFXAudioEvent() { Key = LASER_SFX } );
        }
        
        public override void UpdateState()
        {
            base.UpdateState();
            // The laser and the jar advance from their own ratios, so they can move at different
            // times.
            KryptoniteContext.UpdateLaser( m_LaserRatio );
            UpdateJar( m_ContainerRatio );
        }

        private void UpdateJar( float ratio )
        {
            Vector3 pos = m_Jar.transform.localPosition;
            // Mathf.Lerp clamps the ratio to 0..1; for example, min -2, max 1 and ratio 0.5 give y
            // -0.5.
            pos.y = Mathf.Lerp( m_JarMinMax.Min, m_JarMinMax.Max, ratio );

            m_Jar.transform.localPosition = pos;
        }

        public void SwitchToBurntRope()
        {
            // The success sound plays at the moment the rope turns burnt.
            GameEventDispatcher.DispatchEvent( new SFXAudioEvent() { Key = SUCCESS_SFX } );

            m_Rope.CurrentSprite = BURNT_ROPE_SPRITE_NAME;
        }

        public void SwitchToSuperGirlWin()
        {
            m_SuperGirl.CurrentSprite = SUPER_GIRL_SUCCESS_SPRITE_NAME;
        }
    }
}
