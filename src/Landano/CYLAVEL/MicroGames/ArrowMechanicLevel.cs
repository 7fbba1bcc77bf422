/*
 * Base for arrow-swipe levels. InitializeLevel stores the random source and context and fills the
 * swipe queue through the subclass's BuildLevel, and each TriggerNextArrow then takes the next
 * direction. The arrow count comes from config per micro-game ID and difficulty.
 * HandHintDirectionMap lets a level map a swipe to the direction the hand hint shows.
 */
using System;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using TelraTia.SeededRandom;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public abstract class ArrowMechanicLevel : MicroGameControllerBase
    {
        protected MicroGameContext m_Context;
        protected TelraTia.SeededRandom.Random m_Random;
        /// <summary>
        /// Identity mapping over all eight directions. A new dictionary is built on every read, so
        /// changes to a returned copy do not affect later reads.
        /// </summary>
        public virtual Dictionary<SwipeTouchController.eSwipeDirection, SwipeTouchController.eSwipeDirection> 
            HandHintDirectionMap { 
                get
                {
                    var directionMap = new Dictionary<SwipeTouchController.eSwipeDirection, SwipeTouchController.eSwipeDirection>();
                    directionMap.Add(SwipeTouchController.eSwipeDirection.RIGHT, SwipeTouchController.eSwipeDirection.RIGHT);
                    directionMap.Add(SwipeTouchController.eSwipeDirection.LEFT, SwipeTouchController.eSwipeDirection.LEFT);
                    directionMap.Add(SwipeTouchController.eSwipeDirection.TOP, SwipeTouchController.eSwipeDirection.TOP);
                    directionMap.Add(SwipeTouchController.eSwipeDirection.BOTTOM, SwipeTouchController.eSwipeDirection.BOTTOM);
                    directionMap.Add(SwipeTouchController.eSwipeDirection.TOP_LEFT, SwipeTouchController.eSwipeDirection.TOP_LEFT);
                    directionMap.Add(SwipeTouchController.eSwipeDirection.TOP_RIGHT, SwipeTouchController.eSwipeDirection.TOP_RIGHT);
                    directionMap.Add(SwipeTouchController.eSwipeDirection.BOTTOM_LEFT, SwipeTouchController.eSwipeDirection.BOTTOM_LEFT);
                    directionMap.Add(SwipeTouchController.eSwipeDirection.BOTTOM_RIGHT, SwipeTouchController.eSwipeDirection.BOTTOM_RIGHT);
                    return directionMap;
                }
            }
        protected abstract Queue<SwipeTouchController.eSwipeDirection> BuildLevel();
        protected Queue<SwipeTouchController.eSwipeDirection> m_SwipeDirections = new Queue<SwipeTouchController.eSwipeDirection>();

        public Transform LevelTransform { get; protected set; }
        public Queue<SwipeTouchController.eSwipeDirection> SwipeDirections => m_SwipeDirections;
        public SwipeTouchController.eSwipeDirection? CurrentArrow { get; private set; }
        /// <summary>
        /// Needs InitializeLevel first because it reads m_Context; the difficulty indexes
        /// NumberOfArrows directly.
        /// </summary>
        public int ConfigArrowCount =>
            ConfigLoader.Instance.ArrowSwipeConfiguration
                .GetDifficultyForMicroGame(m_Context.MicroGameID).NumberOfArrows[
                    m_Context.Difficulty];
        public void InitializeLevel(TelraTia.SeededRandom.Random random, MicroGameContext context)
        {
            // Set before BuildLevel so subclasses can use the random source and ConfigArrowCount
            // while building.
            m_Random = random;
            m_Context = context;
            m_SwipeDirections = BuildLevel();
        }
        
        public bool TriggerNextArrow()
        {
            // An empty queue sets CurrentArrow to null and returns false, which callers can read
            // as no arrows left.
            if (m_SwipeDirections.Count > 0)
            {
                CurrentArrow = m_SwipeDirections.Dequeue();
                return true;
            }
            CurrentArrow = null;
            return false;
        }
    
        public override void Clear()
        {
            base.Clear();
            // Only LevelTransform is dropped after the base clear; the swipe queue and
            // CurrentArrow keep their values.
            LevelTransform = null;
        }
    }
}
