using System;
using UnityEngine;
using Landano.CYLAVEL.Common;
using TelraTia.SeededRandom;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Controller class for the KryptoniteContainment microGame. This is just a shoot laser minigame so we only need this
    /// To provide the proper config key.
    /// </summary>
    public class KryptoniteContainmentController : AimAndShootController
    {
        public override string ConfigName
        {
            get { return eMicroGameName.SuperGirlKryptoniteContainment.ToString(); }
        }

        public override void Initialize( Action<bool> onTouchResult, AssetVisual microGameVisual, TelraTia.SeededRandom.Random random, int difficultyIndex )
        {
            base.Initialize( onTouchResult, microGameVisual, random, difficultyIndex );
            // The aim visuals are shown again because the context hides them when a round leaves
            // play.
            m_AimPivot.gameObject.SetActive( true );
            m_AimLocation.gameObject.SetActive( true );
        }

        /// <summary>
        /// The target stays still.
        /// </summary>
        protected override void AnimateTarget( float timeRatio, float elapsedTime )
        {
            // This minigame doesn't animate the target
            return;
        }

        protected override void AnimateAimer( float timeRatio, float elapsedTime )
        {
            base.AnimateAimer( timeRatio, elapsedTime );

            float distance = Vector2.Distance( m_AimLocation.position, m_AimPivot.position );
            // The y scale equals the pivot-to-aim distance. For example, 3 units gives (1, 3, 1).
            m_AimPivot.transform.localScale = new Vector3( 1, distance, 1 );
        }
    }
}
