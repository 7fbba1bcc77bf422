/*
 * Narrows the random arrow level to up and down swipes, so generated queues hold only those two
 * directions.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.Common.TouchInputs;

namespace Landano.CYLAVEL.MicroGames
{
    public class GuitarStrummingLevelController : RandomLevel
    {
        protected override List<SwipeTouchController.eSwipeDirection> AllowedSwipeDirections { get { return new List<SwipeTouchController.eSwipeDirection> { SwipeTouchController.eSwipeDirection.TOP, SwipeTouchController.eSwipeDirection.BOTTOM }; } }
    }
}
