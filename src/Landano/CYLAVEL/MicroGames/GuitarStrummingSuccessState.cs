/*
 * Fixes the strumming success state's duration at 2.0, overriding the base value.
 */
namespace Landano.CYLAVEL.MicroGames
{
    public class GuitarStrummingSuccessState : MicroGameSuccessState
    {
        protected override float StateDuration { get { return 2.0f; } }
    }
}
