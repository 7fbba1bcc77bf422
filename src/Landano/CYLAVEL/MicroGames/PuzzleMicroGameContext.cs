/*
 * Puzzle micro game context that delegates to a pieces controller: a reset initializes the
 * controller with the context's random, then places the hand hint between piece positions the
 * controller supplies.
 */
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class PuzzleMicroGameContext : MicroGameContext
    {
        [SerializeField]
        private PuzzleMicroGamePiecesController m_Controller = null;

        public override void ResetMicroGame()
        {
            // note I set the random in the controller as the context didn't have it by then
            m_Controller.Initialize(m_Random);

            // Runs after Initialize, so the controller can supply piece positions for the hint.
            SetUpHandHint();

            base.ResetMicroGame();
        }

        public override void ReleaseMicroGame()
        {
            m_Controller.ReleaseMicroGame(true);
            
            base.ReleaseMicroGame();
        }

        protected override void SetUpHandHint()
        {
            SetHintStartLocation();
            SetHintEndLocation();

            // Start and end are set first, so the base setup sees this round's locations.
            base.SetUpHandHint();
        }
        
        protected virtual void SetHintStartLocation()
        {
            m_HintStartLocation = m_Controller.GetPieceHintStart();
        }
        
        protected virtual void SetHintEndLocation()
        {
            m_HintEndLocation = m_Controller.GetPieceHintEnd();
        }
    }
}
