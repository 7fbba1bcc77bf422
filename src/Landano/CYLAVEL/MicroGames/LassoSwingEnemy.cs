/*
 * Moves and animates the enemy along a wire. The wire's shape comes from an edge collider, turned
 * into an animation curve of height over x. Initialize builds the intact and cut curves and keeps
 * the pole positions. UpdateEnemy then places the enemy between poles by mapping each span onto
 * the whole wire curve, or past the last pole along the cut curve at a slower rate, and tilts it
 * along the curve's slope. The idle, wire-entry and caught methods switch clips and reset position
 * or rotation for the intro and the end.
 */
using Landano.CYLAVEL.Common;
using TelraTia.LandanoAnimations;
using System.Collections.Generic;
using UnityEngine;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MicroGames
{
    public class LassoSwingEnemy : MonoBehaviour
    {
        [SerializeField]
        private float m_DistanceFromCharacter = 300f;
        public float DistanceFromCharacter { get { return m_DistanceFromCharacter; } }
        [SerializeField]
        private float m_FinalLassoDistanceFromCharacter = 218f;

        private LandanoAnimator m_EnemyAnimator;
        private AnimationCurve m_WirePath = new AnimationCurve();
        private AnimationCurve m_CutWirePath = new AnimationCurve();
        private float m_WirePathWidth;
        private float m_CutWirePathWidth;
        private List<float> m_PolePositions;

        /// <summary>
        /// Lets the outro sound play once per Initialize.
        /// </summary>
        private bool m_PlayEnemyOutroSound = true;
        private const string ENEMY_WIRE_ANIMATION = "Electricity";
        private const string IDLE_ANIMATION = "Idle";
        private const string ENTER_WIRE_ANIMATION = "EnterWire";
        private const string CAUGHT_ANIMATION_NAME = "Caught";
        private const string BAD_GUY_OUTRO_SFX = "CYLAVEL_WwRr_BadGuyOutro";

        public void Initialize(LandanoAnimator enemyAnimator, EdgeCollider2D wirePath, List<float> polePositions, EdgeCollider2D cutWirePath)
        {
            m_PlayEnemyOutroSound = true;
            m_EnemyAnimator = enemyAnimator;
            m_PolePositions = polePositions;

            Transform levelContainer = m_EnemyAnimator.transform.parent;
            m_WirePathWidth = PopulatePath(wirePath, m_WirePath, levelContainer);
            m_CutWirePathWidth = PopulatePath(cutWirePath, m_CutWirePath, levelContainer);
        }

        public void UpdateEnemy(float localX, bool addDistanceFromCharacter = true)
        {

            if (!m_EnemyAnimator.IsPlaying(ENEMY_WIRE_ANIMATION))
            {
                m_EnemyAnimator.Play(ENEMY_WIRE_ANIMATION, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
            }

            float newLocalX = localX;

            // Gameplay calls keep the enemy DistanceFromCharacter ahead of the given x. The intro
            // passes false because its x already includes the travel.
            if (addDistanceFromCharacter)
            {
                newLocalX += m_DistanceFromCharacter;
            }

            float curveValue = 0f ;
            AnimationCurve curveToEvaluate = m_WirePath;

            // Between poles, the fraction of the span is scaled by the wire width, so every span
            // reuses the whole wire curve. An x before the first pole matches no span and leaves
            // curveValue at 0.
            if (newLocalX <= m_PolePositions[m_PolePositions.Count - 1])
            {
                for (int i = 0; i < m_PolePositions.Count - 1; i++)
                {
                    if (m_PolePositions[i] <= newLocalX && m_PolePositions[i + 1] >= newLocalX)
                    {
                        curveValue = (newLocalX - m_PolePositions[i]) / (m_PolePositions[i + 1] - m_PolePositions[i]);
                        curveValue *= m_WirePathWidth;
                        break;
                    }
                }
            }
            else
            {
                // Past the last pole, x advances at m_FinalLassoDistanceFromCharacter /
                // m_DistanceFromCharacter of the input rate. Example with the defaults: 100 units
                // past the pole gives 100 × 218/300 ≈ 72.7.
                float staticXDelta = m_FinalLassoDistanceFromCharacter / m_DistanceFromCharacter;

                curveValue = (newLocalX - m_PolePositions[m_PolePositions.Count - 1]) * staticXDelta;
                newLocalX = m_PolePositions[m_PolePositions.Count - 1] + curveValue;
                curveToEvaluate = m_CutWirePath;

                if (m_PlayEnemyOutroSound)
                {
                    m_PlayEnemyOutroSound = false;

                    GameEventDispatcher.DispatchEvent(new SFXAudioEvent
                    {
                        Key = BAD_GUY_OUTRO_SFX
                    });
                }
            }

            //Find Y value using guy animation curve
            Vector3 result = m_EnemyAnimator.transform.localPosition;
            result.x = newLocalX;
            result.y = curveToEvaluate.Evaluate(curveValue);
            m_EnemyAnimator.transform.localPosition = result;

            //Find rotation angle using bacial aproximation
            float dx = 0.01f;
            Vector2 direction = Vector2.zero;
            direction.x = 0.01f;
            direction.y = curveToEvaluate.Evaluate(curveValue + dx) - result.y;
            m_EnemyAnimator.transform.right = direction.normalized;
        }

        public void StartIdleAnimation(float startingX)
        {
            m_EnemyAnimator.Play(IDLE_ANIMATION, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
            m_EnemyAnimator.transform.localPosition = new Vector3(startingX, 0f, 0f);
            m_EnemyAnimator.transform.localEulerAngles = Vector3.zero;
        }

        //This is the animation where the bad guy launches from playing the idle animation to the wire
        public float GetEnterWireDuration()
        {
            return m_EnemyAnimator.GetAnimationClipLength(ENTER_WIRE_ANIMATION);
        }

        public void StartEnterWireAnimation()
        {
            if (!m_EnemyAnimator.IsPlaying(ENTER_WIRE_ANIMATION))
            {
                m_EnemyAnimator.Play(ENTER_WIRE_ANIMATION,null);
            }
        }

        public void PlayCaughtAnimation()
        {
            m_EnemyAnimator.Play(CAUGHT_ANIMATION_NAME);
            Vector3 result = m_EnemyAnimator.transform.localPosition;
            // Caught puts the enemy back at height 0, unrotated.
            result.y = 0f;
            m_EnemyAnimator.transform.localPosition = result;
            m_EnemyAnimator.transform.localEulerAngles = Vector3.zero;
        }

        private float PopulatePath(EdgeCollider2D path, AnimationCurve curve, Transform container)
        {
            //GetPath
            Vector2[] points = path.points;

            // Points pass through world space into the container's space so the collider's own
            // transform is included. startY holds the first point's x.
            Vector2 startPosition = container.InverseTransformPoint(path.transform.TransformPoint(points[0]));
            float startY = startPosition.x;

            Vector2 endPosition = container.InverseTransformPoint(path.transform.TransformPoint(points[points.Length - 1]));
            // Width is the curve's x span, which UpdateEnemy uses to map each pole span onto the
            // curve.
            float width = endPosition.x - startY;

            curve.keys = null;

            //Convert world position to container local position. (has to be from world space since the collider world position should be added).
            for (int i = 0; i < points.Length; i++)
            {
                Vector2 position = container.InverseTransformPoint(path.transform.TransformPoint(points[i]));
                // Keys are shifted so the curve starts at x 0.
                position.x -= startY;
                curve.AddKey(position.x, position.y);
            }

            return width;
        }
    }
}
