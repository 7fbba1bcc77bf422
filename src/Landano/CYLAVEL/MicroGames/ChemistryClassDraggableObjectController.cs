/*
 * Draggable object controller type for the chemistry class game.
 */
namespace Landano.CYLAVEL.MicroGames
{
    using Landano.CYLAVEL.AudioSystem;
    using Landano.CYLAVEL.GameEvents;

    public class ChemistryClassDraggableObjectController : PuzzleMicroGameDraggableObjectController
    {
        public ChemistryClassDraggableObjectController()
        {
        }
    }
}
