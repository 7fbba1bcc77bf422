/*
 * Builds a steps-up level. It picks one random level variant for the configured arrow count,
 * records each ladder's start and end anchors in order, and queues one swipe direction per ladder.
 * The game controller reads CurrentLevelData to move the character and to find the bomb visuals,
 * and this class takes the ladder name constants from it.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.Common.TouchInputs;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class StepsUpLevelController : ArrowMechanicLevel
    {
        /// <summary>
        /// Filled with the arrow count and a zero-based index, so 5 and 2 give "5_Level-2".
        /// </summary>
        private const string LEVEL_VISUAL_NAME_FORMAT = "{0}_Level-{1}";

        public class StepsUpLadderData
        {
            public Transform StartAnchor { get; set; }
            public Transform EndAnchor { get; set; }
        }

        public class StepsUpLevelData
        {
            public List<StepsUpLadderData> Ladders { get; set; }
            public string LevelName { get; set; }
            
            public StepsUpLevelData()
            {
                Ladders = new List<StepsUpLadderData>();
            }
        }

        /// <summary>
        /// A new dictionary is built on each read. Its keys are exactly the combined flag values
        /// BuildLevel enqueues, each mapped to one hint direction.
        /// </summary>
        public override Dictionary<SwipeTouchController.eSwipeDirection, SwipeTouchController.eSwipeDirection> HandHintDirectionMap
        {
            get
            {
                var directionMap = new Dictionary<SwipeTouchController.eSwipeDirection, SwipeTouchController.eSwipeDirection>();
                directionMap.Add(SwipeTouchController.eSwipeDirection.RIGHT | SwipeTouchController.eSwipeDirection.TOP_RIGHT | SwipeTouchController.eSwipeDirection.BOTTOM_RIGHT, SwipeTouchController.eSwipeDirection.RIGHT);
                directionMap.Add(SwipeTouchController.eSwipeDirection.TOP_LEFT | SwipeTouchController.eSwipeDirection.LEFT | SwipeTouchController.eSwipeDirection.BOTTOM_LEFT, SwipeTouchController.eSwipeDirection.LEFT);
                return directionMap;
            }
        }

        public StepsUpLevelData CurrentLevelData { get; private set; }

        public override void Clear()
        {
            // Hides the chosen level before the base clear.
            if (LevelTransform != null)
            {
                LevelTransform.gameObject.SetActive(false);
            }

            base.Clear();
        }

        #region Private methods
        
        protected override Queue<SwipeTouchController.eSwipeDirection> BuildLevel()
        {
            var swipeDirectionQueue = new Queue<SwipeTouchController.eSwipeDirection>();

            var levels = new List<Transform>();

            Transform level = null;
            int levelCounter = 0;

            // Variants are numbered from 0, and the search stops at the first missing index, using
            // Unity's object-to-bool test.
            while (level = m_Visual.GetAsset<Transform>(string.Format(LEVEL_VISUAL_NAME_FORMAT, ConfigArrowCount, levelCounter)))
            {
                levels.Add(level);
                levelCounter++;
            }

            // If no variant exists, indexing the empty list throws.
            LevelTransform = levels[m_Random.Range(0, levels.Count)];
            LevelTransform.gameObject.SetActive(true);

            Transform ladder = null;
            int ladderCounter = 0;

            CurrentLevelData = new StepsUpLevelData();
            CurrentLevelData.LevelName = LevelTransform.gameObject.name;
            
            // Ladders are read as "Ladder (0)", "Ladder (1)" and so on until the first gap, so
            // list order is climbing order.
            while (ladder = LevelTransform.Find(string.Format(StepsUpGameController.LADDER_VISUAL_NAME_FORMAT, ladderCounter)))
            {
                Transform startAnchor = ladder.Find(StepsUpGameController.LADDER_START_ANCHOR_VISUAL_NAME);
                Transform endAnchor = ladder.Find(StepsUpGameController.LADDER_END_ANCHOR_VISUAL_NAME);

                CurrentLevelData.Ladders.Add(new StepsUpLadderData
                {
                    StartAnchor = startAnchor,
                    EndAnchor = endAnchor
                });

                // Add ladder to queue
                if (endAnchor.position.x > startAnchor.position.x)
                {
                    swipeDirectionQueue.Enqueue(SwipeTouchController.eSwipeDirection.RIGHT | SwipeTouchController.eSwipeDirection.TOP_RIGHT | SwipeTouchController.eSwipeDirection.BOTTOM_RIGHT); // Character climbing right
                }
                else
                {
                    swipeDirectionQueue.Enqueue(SwipeTouchController.eSwipeDirection.TOP_LEFT | SwipeTouchController.eSwipeDirection.LEFT | SwipeTouchController.eSwipeDirection.BOTTOM_LEFT); // Character climbing left
                }

                ladderCounter++;
            }

            return swipeDirectionQueue;
        }

        #endregion
    }
}
