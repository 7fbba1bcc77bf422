/*
 * Reuses the puzzle microgame play state, adding nothing for chemistry.
 */
namespace Landano.CYLAVEL.MicroGames
{
    public class ChemistryClassPlayState : PuzzleMicroGamePlayState
    {
    }
}
