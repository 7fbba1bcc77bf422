/*
 * Random level that allows all eight swipe directions, each of which has a colour in the stack
 * controller's default table. The property builds a new list on every read.
 */
using System.Collections.Generic;
using UnityEngine;
using Landano.CYLAVEL.Common.TouchInputs;

namespace Landano.CYLAVEL.MicroGames
{
    public class CheetahAttackLevelController : RandomLevel
    {
        protected override List<SwipeTouchController.eSwipeDirection> AllowedSwipeDirections => new List<SwipeTouchController.eSwipeDirection>
        {
            SwipeTouchController.eSwipeDirection.RIGHT,
            SwipeTouchController.eSwipeDirection.LEFT,
            SwipeTouchController.eSwipeDirection.TOP,
            SwipeTouchController.eSwipeDirection.BOTTOM,
            SwipeTouchController.eSwipeDirection.BOTTOM_LEFT,
            SwipeTouchController.eSwipeDirection.BOTTOM_RIGHT,
            SwipeTouchController.eSwipeDirection.TOP_LEFT,
            SwipeTouchController.eSwipeDirection.TOP_RIGHT
        };
    }
}
