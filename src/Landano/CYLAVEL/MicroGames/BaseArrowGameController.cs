/*
 * Drives an arrow-swipe micro-game by checking swipes from the touch controller against the
 * level's current arrow: correct swipes advance the level and wrong ones fail the game. Initialize
 * resets state and sets up the level, OnGameStart opens input and shows a hand hint, and the game
 * ends through the context's success or fail trigger. Two flags gate input. While m_IsPlaying is
 * false, every swipe is ignored. m_CanRegisterSwipes only holds back advancing, so a correct swipe
 * made during a transition is buffered and replayed by OnNextArrowAppear.
 */
using TelraTia.SeededRandom;
using UnityEngine;
using UnityEngine.Assertions;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using DG.Tweening;
using System;

namespace Landano.CYLAVEL.MicroGames
{
    public class BaseArrowGameController : MicroGameControllerBase
    {
        [SerializeField] protected SwipeTouchController m_SwipeTouchController;
        [SerializeField] protected float m_HandHintHalfWidth = 200f;
        [SerializeField] protected ArrowMechanicLevel m_LevelController;
        [SerializeField] protected Transform m_HandHintAnchor;

        /// <summary>
        /// Starts true, but Initialize clears it, and only OnGameStart sets it again.
        /// </summary>
        protected bool m_IsPlaying = true;

        protected ArrowSwipeMicroGameConfiguration m_Config;
        private ArrowMechanicContext m_Context;
        private bool m_CanRegisterSwipes;
        private bool m_PreSwipeWasSuccess;

        private const float SWIPE_THRESHOLD = 100;

        public ArrowSwipeMicroGameConfiguration Config => m_Config;

        /// <summary>
        /// Read once in Awake, so an override must not depend on state set later.
        /// </summary>
        protected virtual float SwipeThreshold => SWIPE_THRESHOLD;

        protected virtual void Awake()
        {
            m_Config = Singleton<ConfigLoader>.Instance.ArrowSwipeConfiguration;
            m_SwipeTouchController.SwipeThreshold = SwipeThreshold;
            // Unsubscribed again in OnDestroy.
            m_SwipeTouchController.m_OnSwipeTrigerred += OnSwipe;
        }

        protected virtual void OnDestroy()
        {
            m_SwipeTouchController.m_OnSwipeTrigerred -= OnSwipe;
        }

        public virtual void Initialize(ArrowMechanicContext context, TelraTia.SeededRandom.Random random)
        {
            m_Context = context;
            m_IsPlaying = false;
            m_CanRegisterSwipes = false;
            m_PreSwipeWasSuccess = false;

            AssignVisual(context.MicroGameVisual);
            m_LevelController.InitializeLevel(random, context);
        }

        public override void AssignVisual(AssetVisual visual)
        {
            base.AssignVisual(visual);
            m_LevelController.AssignVisual(visual);
        }

        public override void Clear()
        {
            base.Clear();
            m_CanRegisterSwipes = false;
            m_LevelController.Clear();
        }

        public virtual void OnGameStart()
        {
            m_CanRegisterSwipes = true;
            m_IsPlaying = true;
            // The return value is ignored here, so starting the game never runs the last-arrow
            // path.
            m_LevelController.TriggerNextArrow();

            var currentArrow = m_LevelController.CurrentArrow;

            // Maps the current arrow through the level's hand-hint map, then takes the first angle
            // listed for that direction.
            int degree = SwipeTouchController.SWIPE_DIRECTION_TO_DEGREES[m_LevelController.HandHintDirectionMap[(SwipeTouchController.eSwipeDirection)currentArrow]][0];
            Vector2 direction = DCUtilities.DegreeToVector2(degree);
            Vector2 handHintAnchor = m_HandHintAnchor.position;

            // The hint runs through the anchor along that direction. With the default half-width
            // of 200, it goes from 200 units behind the anchor to 200 units ahead, 400 in all.
            m_Context.StartHandHint(handHintAnchor + (-direction * m_HandHintHalfWidth), handHintAnchor + (direction * m_HandHintHalfWidth));
        }

        public virtual void OnGameEnded()
        {
            m_IsPlaying = false;
        }

        protected virtual void TriggerNextArrow()
        {
            m_CanRegisterSwipes = false;
            bool hasNoMoreArrows = m_LevelController.TriggerNextArrow();
            
            m_Context.StopHandHint();

            // When the level reports false, no arrow is left and the game ends as a success. The
            // hand hint has already been stopped for every correct swipe.
            if (!hasNoMoreArrows)
            {
                OnLastArrowTriggered();
            }
        }

        protected virtual void OnLastArrowTriggered()
        {
            m_IsPlaying = false;

            m_Context.TriggerSuccess();
        }

        protected void OnNextArrowAppear()
        {
            if (m_IsPlaying)
            {
                // The buffered result is read before the flags reset, because TriggerNextArrow
                // below clears m_CanRegisterSwipes again.
                bool wasSuccess = m_PreSwipeWasSuccess;
                m_CanRegisterSwipes = true;
                m_PreSwipeWasSuccess = false;
                
                if (wasSuccess)
                {
                    TriggerNextArrow();
                }
            }
        }

        protected virtual void OnSwipeTriggered()
        {
        }

        protected virtual void OnSwipeFailed()
        {
            m_IsPlaying = false;

            m_Context.TriggerFail();
        }

        private void OnSwipe(SwipeTouchController.SwipeData swipeData)
        {
            if (m_IsPlaying)
            {
                if (m_LevelController.CurrentArrow != null)
                {
                    OnSwipeTriggered();
                    
                    // Every swipe that reaches an arrow resets the gesture start, so the next
                    // swipe is measured from here.
                    m_SwipeTouchController.ResetSwipeInitialPosition();

                    if (swipeData.IsInDirection((SwipeTouchController.eSwipeDirection)m_LevelController.CurrentArrow))
                    {
                        if (m_CanRegisterSwipes)
                        {
                            TriggerNextArrow();
                        }
                        else
                        {
                            // Comment this if the player doesn't have to make the swipe in-between the arrows
                            m_PreSwipeWasSuccess = true;
                        }
                    }
                    else
                    {
                        
                        // A wrong direction fails at once, even while m_CanRegisterSwipes is
                        // false.
                        OnSwipeFailed();
                    }
                }
            }
        }
    }
}
