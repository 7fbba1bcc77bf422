/*
 * Builds a level as a queue of ConfigArrowCount swipe directions. Each direction is picked by
 * m_Random.Range over the indices of AllowedSwipeDirections, and subclasses narrow that set by
 * overriding the property.
 */
using Landano.CYLAVEL.Common.TouchInputs;
using System.Collections.Generic;

namespace Landano.CYLAVEL.MicroGames
{
    public class RandomLevel : ArrowMechanicLevel
    {
        /// <summary>
        /// A new list is built on every read, so BuildLevel creates it twice per arrow.
        /// </summary>
        protected virtual List<SwipeTouchController.eSwipeDirection> AllowedSwipeDirections { get { return new List<SwipeTouchController.eSwipeDirection> { SwipeTouchController.eSwipeDirection.RIGHT, SwipeTouchController.eSwipeDirection.LEFT, SwipeTouchController.eSwipeDirection.TOP, SwipeTouchController.eSwipeDirection.BOTTOM }; } }

        protected override Queue<SwipeTouchController.eSwipeDirection> BuildLevel()
        {
            Queue<SwipeTouchController.eSwipeDirection> result = new Queue<SwipeTouchController.eSwipeDirection>();

            // A zero or negative ConfigArrowCount yields an empty queue.
            for (var i = 0; i < ConfigArrowCount; ++i)
            {
                var direction = AllowedSwipeDirections[m_Random.Range(0, AllowedSwipeDirections.Count)];
                result.Enqueue(direction);
            }

            return result;
        }
    }
}
