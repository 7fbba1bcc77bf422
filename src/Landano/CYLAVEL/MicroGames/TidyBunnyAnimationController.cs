/*
 * Drives the bunny animators in the tidy-bunny micro game. SetVisuals gathers the animators named
 * Bunny_1, Bunny_2, … from the game visual, keyed by those names. The other methods look up a
 * bunny by name and play state clips through m_AnimationKeys, with one-shot grab and drop clips
 * followed by a queued looping clip. DropRabbitInHat tweens the bunny's parent down to m_DropEnd,
 * then raises OnDropAnimationDone and hides that parent. SetVisuals has to run before the
 * per-bunny calls, since the dictionary starts out empty.
 */
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.Common;
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Landano.CYLAVEL.MicroGames
{
    public class TidyBunnyAnimationController : MonoBehaviour
    {
        /// <summary>
        /// Raised when a drop finishes; the bunny's parent is hidden only in the branches where a
        /// handler is set.
        /// </summary>
        public Action OnDropAnimationDone { get; set; }

        public enum eBunnyStates
        {
            IDLE,
            DRAG,
            DROP,
            DROP_HOLD,
            GRAB
        }

        /// <summary>
        /// Followed by an index that starts at 1, for example "Bunny_1".
        /// </summary>
        private const string BUNNY_ANIMATOR_KEY = "Bunny_";

        private const string BUNNY_ANCHOR_KEY = "WorldPos_";

        [SerializeField]
        private MicroGameContext m_Context;

        [SerializeField]
        private Transform m_DropEnd;

        private Dictionary<string, LandanoAnimator> m_Animators;

        private Dictionary<eBunnyStates, string> m_AnimationKeys;

        private AssetVisual m_Visuals;

        /// <summary>
        /// Shared looping parameters, reused by ChangeAnimationForRabbit on every call.
        /// </summary>
        private Hashtable m_LoopParams;

        /// <summary>
        /// Drop speed in world units per second, for example a distance of 250 takes 0.5 seconds.
        /// </summary>
        private const float LERP_SPEED = 500f;

        public TidyBunnyAnimationController()
        {
            m_Animators = new Dictionary<string, LandanoAnimator>();
            m_AnimationKeys = new Dictionary<eBunnyStates, string>()
            {
                { eBunnyStates.IDLE, "Idle" },
                { eBunnyStates.DRAG, "Drag" },
                { eBunnyStates.DROP, "Drop" },
                { eBunnyStates.DROP_HOLD, "DropHold" },
                { eBunnyStates.GRAB, "Grab" },
            };

            m_LoopParams = new Hashtable()
            {
                {LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop },
            };
        }

        public void SetVisuals()
        {
            // The visual is cached on the first call, so later calls reuse it even if the
            // context's visual changes.
            if(m_Visuals == null)
            {
                m_Visuals = m_Context.MicroGameVisual;
            }

            AssignRabbitsFromVisual();
        }

        /// <summary>
        /// Kills tweens on each animator and on its parent, since DropRabbitInHat tweens the
        /// parent.
        /// </summary>
        public void CleanUpTweeneres()
        {
            foreach (var animator in m_Animators.Values)
            {
                animator.transform.DOKill();
                if (animator.transform.parent != null)
                {
                    animator.transform.parent.DOKill();
                }
            }
        }

        public void ChangeAnimationForRabbit(eBunnyStates newState, string bunnyName)
        {
            if (m_Animators.ContainsKey(bunnyName))
            {
                var animator = m_Animators[bunnyName];
                // The current clip is stopped first so the new looping state replaces it rather
                // than blending into it.
                animator.Stop();
                animator.Play(m_AnimationKeys[newState], m_LoopParams);
            }
            else
            {
                DCDebudge.LogError(bunnyName + " does not exist in bunny dictionary");
            }
        }

        public void SetStartIdleAnimationWithOffsets()
        {
            foreach (var animator in m_Animators.Values)
            {
                {
                    // Each animator gets its own table because Play runs later, from a delayed
                    // call.
                    Hashtable parameters = new Hashtable()
                    {
                        {LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop },
                    };

                    // A random start delay of 0 to 0.5 seconds (from Unity's random, not a seeded
                    // one) keeps the bunnies out of step.
                    float timer = UnityEngine.Random.Range(0f, 0.5f);
                    DelayCall.BySeconds(timer, () => animator.Play(m_AnimationKeys[eBunnyStates.IDLE], parameters));
                }
            }
        }

        public void ChangeRabbitsToIdle()
        {
            foreach (var animatior in m_Animators.Values)
            {
                // The lookup uses the GameObject's name, so a bunny is found only if that name
                // matches the key it was stored under.
                ChangeAnimationForRabbit(eBunnyStates.IDLE, animatior.gameObject.name);
            }
        }

        public void PickUpRabbit(string bunnyName)
        {
            if (m_Animators.ContainsKey(bunnyName))
            {
                var animator = m_Animators[bunnyName];
                animator.Stop();

                Hashtable animationParams = new Hashtable()
                {
                    {LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once },
                };

                // GRAB plays once, and then DRAG is queued to loop after it.
                animator.Play(m_AnimationKeys[eBunnyStates.GRAB], animationParams);

                animationParams.Clear();
                animationParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
                animationParams.Add(LandanoAnimator.eAnimationParameters.QUEUE,     true);

                animator.Play(m_AnimationKeys[eBunnyStates.DRAG], animationParams);
            }
        }

        public void DropRabbitInHat(string bunnyName)
        {
            if (m_Animators.ContainsKey(bunnyName))
            {
                var animator = m_Animators[bunnyName];
                var animatorTrans = animator.transform.parent;

                // Only a bunny above the drop end point is animated down; otherwise the drop
                // finishes at once.
                if (animatorTrans.position.y > m_DropEnd.position.y)
                {
                    animator.Stop();

                    Hashtable animationParams = new Hashtable()
                    {
                        {LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once },
                    };

                    animator.Play(m_AnimationKeys[eBunnyStates.DROP], animationParams);

                    animationParams.Clear();
                    animationParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
                    animationParams.Add(LandanoAnimator.eAnimationParameters.QUEUE,     true);

                    animator.Play(m_AnimationKeys[eBunnyStates.DROP_HOLD], animationParams);
                    var distance = Vector3.Distance(animatorTrans.position, m_DropEnd.position);

                    float time = distance / LERP_SPEED;

                    // InCirc starts slowly and speeds up toward the end point; the callback runs
                    // when the tween completes.
                    animatorTrans.DOMove(m_DropEnd.position, time).SetEase(Ease.InCirc).OnComplete(() =>
                        {
                            if (OnDropAnimationDone != null)
                            {
                                OnDropAnimationDone();
                                animator.gameObject.transform.parent.gameObject.SetActive(false);
                            }
                        });
                }
                else if (OnDropAnimationDone != null)
                {
                    OnDropAnimationDone();
                    animator.gameObject.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        private void AssignRabbitsFromVisual()
        {
            m_Animators = new Dictionary<string, LandanoAnimator>();

            LandanoAnimator animator = null;
            int count = 1;

            // Probes Bunny_1, Bunny_2, … and stops at the first missing index, so bunnies after a
            // gap in the numbering are never found. The dictionary is replaced on each call.
            do
            {
                var key = string.Format(BUNNY_ANIMATOR_KEY + "{0}", count);
                animator = m_Visuals.GetAsset<LandanoAnimator>(key);
                if (animator != null)
                {
                    m_Animators.Add(key, animator);
                }

                count++;
            }
            while (animator != null);
        }
    }
}
