/*
 * Shows the level's arrows as a vertical stack of tinted sprites and animates them as the game
 * runs. Initialize clones one arrow per swipe direction, spaced upward from the target row, and
 * focuses the first one. Each correct swipe shrinks the focused arrow, slides the whole stack down
 * one gap and focuses the next, and the slide's completion calls OnNextArrowAppear to reopen
 * input. Failure tints and shakes the current arrow, and ending with an arrow still pending counts
 * as a failure. Subclasses supply character animations through the empty Play hooks and report
 * their end through the finished callbacks.
 */
using TelraTia.SeededRandom;
using System.Collections.Generic;
using UnityEngine;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using DG.Tweening;
using UnityEngine.Assertions;
using Landano.CYLAVEL.GameScene;

namespace Landano.CYLAVEL.MicroGames
{
    public class BaseArrowStackGameController : BaseArrowGameController
    {
        private const float UNFOCUSED_ARROW_ALPHA = 0.4f;
        private static readonly Vector3 SCALED_DOWN_SCALE = new Vector3(0.45f, 0.45f, 1f);
        private const float TARGET_Y_POSITION = -100f;
        private const float GAP_BETWEEN_ARROWS = 230f;
        private const float ARROW_TRANSITION_DURATION = 0.35f;
        private const string ARROW_VISUAL_NAME = "CurrentArrowVisual";
        private const string GLOW_SPRITE_NAME = "Glow";
        private const string ARROW_SPRITE_VISUAL_NAME = "CurrentArrowLandanoSprite";
        private const float COLOR_RANGE = 255f;
        private const float RAMP_WIDTH = 25.5f;
        /// <summary>
        /// No direction in the table below uses ramp index 3, so the fail colour differs from every
        /// arrow colour.
        /// </summary>
        private static readonly Color FAIL_ARROW_COLOR = GetColorRamp(3);
        private static readonly Vector3 FAIL_ARROW_SHAKE_STRENGTH = new Vector3(60f, 60f, 0f);
        private const float FAIL_ARROW_SHAKE_DURATION = 0.5f;
        private const int FAIL_ARROW_SHAKE_VIBRATO = 20;
        /// <summary>
        /// Every direction the level can produce must be a key here, or the colour lookup in
        /// Initialize throws.
        /// </summary>
        private static readonly Dictionary<SwipeTouchController.eSwipeDirection, Color> ARROW_COLOR_PER_DIRECTION = new Dictionary<SwipeTouchController.eSwipeDirection, Color>
        {
            { SwipeTouchController.eSwipeDirection.BOTTOM, GetColorRamp(8) },
            { SwipeTouchController.eSwipeDirection.BOTTOM_RIGHT, GetColorRamp(7) },
            { SwipeTouchController.eSwipeDirection.BOTTOM_LEFT, GetColorRamp(6) },
            { SwipeTouchController.eSwipeDirection.LEFT, GetColorRamp(5) },
            { SwipeTouchController.eSwipeDirection.RIGHT, GetColorRamp(4) },
            { SwipeTouchController.eSwipeDirection.TOP, GetColorRamp(2) },
            { SwipeTouchController.eSwipeDirection.TOP_LEFT, GetColorRamp(1) },
            { SwipeTouchController.eSwipeDirection.TOP_RIGHT, GetColorRamp(0) },
        };

        [SerializeField] private ArrowMechanicPlayState m_PlayState;
        [SerializeField] private MicroGameSuccessState m_SuccessState;
        [SerializeField] private MicroGameFailState m_FailState;

        private GameRunMicroGameState m_GameRunMicroGameState;
        private List<Transform> m_ArrowVisuals;
        /// <summary>
        /// -1 means no arrow is focused yet; MoveToNextArrow increments the index before using it.
        /// </summary>
        private int m_CurrentArrowIndex = -1;
        /// <summary>
        /// Kept so that a swipe can cancel an arrow's grow tween before shrinking it, so the two
        /// scale tweens do not run on the same transform.
        /// </summary>
        private Tweener m_ScalingUpTweener;
        /// <summary>
        /// Stops OnGameEnded from failing the game a second time after a wrong swipe.
        /// </summary>
        private bool m_HasFailed;

        protected virtual Dictionary<SwipeTouchController.eSwipeDirection, Color> ArrowDirectionToColor => ARROW_COLOR_PER_DIRECTION;

        private GameRunMicroGameState CurrentGameRunMicroGameState
        {
            get
            {
                // Resolved on first use through the scene service locator, then cached. The cast
                // gives null if the registered state is of another type.
                if (m_GameRunMicroGameState == null)
                {
                    m_GameRunMicroGameState =
                        SceneServiceLocator
                        .Instance
                        .GetService<GameRunContext>()
                        .GetState(eGameRunStateId.MICROGAME_STATE) as GameRunMicroGameState;
                }
                return m_GameRunMicroGameState;
            }
        }

        public override void Initialize(ArrowMechanicContext context, TelraTia.SeededRandom.Random random)
        {
            base.Initialize(context, random);

            // Template arrow. It is activated so the clones start active, then hidden again once
            // they are made.
            var arrowVisual = m_Visual.GetAsset<Transform>(ARROW_VISUAL_NAME);
            arrowVisual.gameObject.SetActive(true);

            m_ArrowVisuals = new List<Transform>();
            var initialSpawnPos = new Vector3(arrowVisual.position.x, TARGET_Y_POSITION);
            initialSpawnPos.z = arrowVisual.position.z;
            
            // Arrow i spawns at y = -100 + 230·i, so the first sits on the target row and the
            // third at 360. Each is rotated to its direction's first angle, tinted, faded to 0.4
            // alpha, shrunk to 0.45 and has its glow turned off.
            foreach (var direction in m_LevelController.SwipeDirections)
            {
                var rotation = Quaternion.Euler(new Vector3(0, 0, SwipeTouchController.SWIPE_DIRECTION_TO_DEGREES[direction][0]));
                var arrow = Instantiate(arrowVisual.gameObject, initialSpawnPos, rotation, transform);
                var arrowSprite = arrow.GetComponentInChildren<LandanoSprite>();
                arrowSprite.color = ArrowDirectionToColor[direction];
                arrowSprite.Alpha = UNFOCUSED_ARROW_ALPHA;
                arrow.transform.localScale = SCALED_DOWN_SCALE;
                arrowSprite.transform.Find(GLOW_SPRITE_NAME).gameObject.SetActive(false);
                m_ArrowVisuals.Add(arrow.transform);

                initialSpawnPos += Vector3.up * GAP_BETWEEN_ARROWS;
            }

            arrowVisual.gameObject.SetActive(false);

            // Focuses the first arrow instantly. Its call to OnNextArrowAppear does nothing yet,
            // because base Initialize left m_IsPlaying false.
            MoveToNextArrow(true);
        }

        public override void OnGameEnded()
        {
            base.OnGameEnded();

            // Ending the play state with an arrow still pending counts as a failure, unless a
            // wrong swipe already failed the game.
            if (m_LevelController.CurrentArrow != null && !m_HasFailed)
            {
                OnSwipeFailed();
            }
        }

        public override void AssignVisual(AssetVisual visual)
        {
            base.AssignVisual(visual);
            PlayIdleAnimation();
        }

        public override void Clear()
        {
            base.Clear();
            // Tweens are killed first so none keep targeting a destroyed object.
            foreach (var arrowVisual in m_ArrowVisuals)
            {
                arrowVisual.DOKill();
                Destroy(arrowVisual.gameObject);
            }
            m_CurrentArrowIndex = -1;
            m_HasFailed = false;
            m_ArrowVisuals.Clear();
        }

        public override void OnGameStart()
        {
            base.OnGameStart();
            CurrentGameRunMicroGameState.ShowInstructionText();
        }

        protected override void TriggerNextArrow()
        {
            // The base call may run OnLastArrowTriggered, which clears m_IsPlaying and starts the
            // success animation. In that case the swiped animation below is skipped for the final
            // arrow.
            base.TriggerNextArrow();
            AnimateCurrentArrowOut();
            // After the last arrow the index passes the end of the list, and MoveToNextArrow then
            // changes nothing.
            MoveToNextArrow(false);
            if (m_IsPlaying)
            {
                PlayArrowSwipedAnimation();
            }
        }

        protected override void OnLastArrowTriggered()
        {
            base.OnLastArrowTriggered();
            PlaySuccessAnimation();
        }

        protected override void OnSwipeFailed()
        {
            base.OnSwipeFailed();
            // The tint and shake use m_CurrentArrowIndex, which still points at the missed arrow.
            m_HasFailed = true;
            // Change appearance of current arrow
            m_ArrowVisuals[m_CurrentArrowIndex].GetComponentInChildren<LandanoSprite>().color = FAIL_ARROW_COLOR;
            m_ArrowVisuals[m_CurrentArrowIndex].DOShakePosition(FAIL_ARROW_SHAKE_DURATION,
                                                                FAIL_ARROW_SHAKE_STRENGTH,
                                                                FAIL_ARROW_SHAKE_VIBRATO);
            PlayFailAnimation();
        }

        protected void MoveToNextArrow(bool isInstantaneous)
        {
            // The index grows even past the end, so later calls stay no-ops.
            m_CurrentArrowIndex++;
            if (m_CurrentArrowIndex < m_ArrowVisuals.Count)
            {
                var arrowSprite = m_ArrowVisuals[m_CurrentArrowIndex].GetComponentInChildren<LandanoSprite>();
                arrowSprite.Alpha = 1;
                arrowSprite.transform.Find(GLOW_SPRITE_NAME).gameObject.SetActive(true);

                // Instant mode snaps the arrow to the target row at full scale without tweens.
                if (isInstantaneous)
                {
                    var position = m_ArrowVisuals[m_CurrentArrowIndex].position;
                    position.y = TARGET_Y_POSITION;
                    m_ArrowVisuals[m_CurrentArrowIndex].position = position;
                    m_ArrowVisuals[m_CurrentArrowIndex].localScale = Vector3.one;
                    
                    OnNextArrowAppear();
                }
                else
                {
                    foreach (var arrow in m_ArrowVisuals)
                    {
                        // Each arrow moves down one gap from where it is now, for example from 130
                        // to -100. The completion callback is attached to every arrow's tween, so
                        // OnNextArrowAppear runs once per arrow in the stack.
                        arrow.DOMoveY(arrow.position.y - GAP_BETWEEN_ARROWS, ARROW_TRANSITION_DURATION).SetEase(Ease.OutBack).OnComplete(OnNextArrowAppear);
                    }
                    m_ScalingUpTweener = m_ArrowVisuals[m_CurrentArrowIndex].DOScale(Vector3.one, ARROW_TRANSITION_DURATION)
                        .SetEase(Ease.OutBack);
                }
            }
        }

        private void AnimateCurrentArrowOut()
        {
            // Guards against the -1 start index and against an index past the end.
            if (m_CurrentArrowIndex >= 0 && m_CurrentArrowIndex < m_ArrowVisuals.Count)
            {
                if (m_ScalingUpTweener != null)
                {
                    m_ScalingUpTweener.Kill();
                    m_ScalingUpTweener = null;
                }
                
                // Shrinks in 0.175 s, half the 0.35 s slide.
                m_ArrowVisuals[m_CurrentArrowIndex].DOScale(Vector3.zero, 0.175f)
                        .SetEase(Ease.InBounce);
            }
        }

        protected override void OnSwipeTriggered()
        {
            base.OnSwipeTriggered();
            // Any swipe that reaches a current arrow hides the instruction text, whether it is
            // right or wrong.
            CurrentGameRunMicroGameState.HideInstructionText();
        }

        protected virtual void PlayIdleAnimation()
        {
        }

        protected virtual void PlayArrowSwipedAnimation()
        {
        }

        /// <summary>
        /// Matches the animator's clip-ended callback signature; the name argument is not used.
        /// </summary>
        protected void OnArrowSwipeAnimationFinished(string animationName)
        {
            PlayIdleAnimation();
        }

        protected virtual void PlaySuccessAnimation()
        {
        }

        protected void OnSuccessFinished(string animationName)
        {
            // The generic success animation is deferred by one frame through DelayCall.
            DelayCall.ByOneFrame(m_SuccessState.TriggerGenericSuccessAnimation);
        }

        protected virtual void PlayFailAnimation()
        {

        }

        protected void OnFailFinished(string animationName)
        {
            DelayCall.ByOneFrame(m_FailState.TriggerGenericFailAnimation);
        }

        protected static Color GetColorRamp(int index)
        {
            // Hue ramps of RAMP_WIDTH each, offset by half a ramp
            float hue = (COLOR_RANGE / 20f + RAMP_WIDTH * index) / COLOR_RANGE;

            // The value goes into the Color's first component, with the other two colour
            // components and alpha at 1.
            return new Color(hue, 1, 1, 1);
        }
    }
}
