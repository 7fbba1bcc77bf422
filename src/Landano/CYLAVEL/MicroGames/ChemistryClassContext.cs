/*
 * Puzzle context type for the chemistry class game.
 */
namespace Landano.CYLAVEL.MicroGames
{
    using UnityEngine;
    using UnityEngine.Events;

    public class ChemistryClassContext : PuzzleMicroGameContext
    {
        public ChemistryClassContext()
        {
        }
    }
}
