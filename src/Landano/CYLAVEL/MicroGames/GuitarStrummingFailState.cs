/*
 * Fail state whose duration is fixed at two seconds instead of the base value.
 */
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;

namespace Landano.CYLAVEL.MicroGames
{
    public class GuitarStrummingFailState : MicroGameFailState
    {
        protected override float StateDuration => 2f;
    }
}
