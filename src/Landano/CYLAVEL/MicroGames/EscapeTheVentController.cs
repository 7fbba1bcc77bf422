/*
 * Runs the vent-escape microgame on top of the hold-to-fly base. LoadLevel builds vine obstacles
 * sorted by trigger x, and FixedUpdate reveals them in that order as the flying object nears each
 * one. MoveCamera keeps the background behind the camera. On success, the object glides below the
 * goal before the base success runs, and the camera may pan over. On failure, the looping wing
 * sound is stopped first. ResetState undoes what AssignVisualReferences, LoadLevel and SetState
 * set up, including destroying the added sprite sequencers and removing the event handler.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using TelraTia.LandanoAnimations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class EscapeTheVentController : HoldToFlyController
    {
        /// <summary>
        /// Pairs an obstacle with the world x at which the flying object reveals it.
        /// </summary>
        protected class VentObstacle
        {
            public float TriggerPosition;
            public EscapeTheVentPlant Obstacle;
        }

        private const string ON_GAME_BEGIN_EVENT = "ON_GAME_BEGIN";
        private const string ON_VINE_OUT_EVENT = "ON_VINE_OUT";
        private const string ON_TAPPED_EVENT = "ON_TAPPED";

        private const string GENERIC_BACKGROUND_TRANSFORM_KEY = "GenericBackground";
        private const string WALL_PATH_FORMAT = "Path_{0}";
        private const string BEE_ANIMATION_KEY = "Idle_NoFlutter";
        private const string SUCCESS_PARTICLES = "SuccessParticles";
        private const string OBSTACLE_HOLDER_KEY = "Obstacles";
        private const string GATE_OBJECT_KEY = "Gate";
        private const string ANCHOR_OBJECT_KEY = "Anchor";
        private const string OBSTACLE_MOVING_PART_KEY = "PlantObject";
        private const string OBSTACLE_PARTICLE_KEY = "Sparks";
        private const string OBSTACLE_ANIMATOR_KEY = "Animator";

        /// <summary>
        /// Obstacles are revealed this many units before their holder's x.
        /// </summary>
        private const float OBSTACLE_TRIGGER_DISTANCE = 500;
        private const float RECENTER_DURATION = .5f;
        /// <summary>
        /// Distance below the goal's center where the object ends its win glide.
        /// </summary>
        private const float ROTATION_RADIUS = 50;

        /// <summary>
        /// Frame keys given to each obstacle's sprite sequencer, played at the plant's 12 frames
        /// per second.
        /// </summary>
        private readonly List<string> VINE_ANIMATION_SEQUENCE = new List<string> { "Vine01", "Vine02", "Vine03", "Vine04", "Vine05", "Vine06", "Vine07", "Vine08", "Vine09" };

        [SerializeField]
        protected InGameGenericBackground m_Background;

        protected Transform m_WallAnchor;
        protected int m_CurrentFirstPathIndex;
        protected int m_CurrentSecondPathIndex = 1;

        protected float m_NextPointX;
        protected LandanoAnimator m_MovingObjectAnimator;

        private Transform m_GenericBackgroundTransform;
        private Vector3 m_GenericBackgroundCachedPosition;

        private List<VentObstacle> m_Obstacles = new List<VentObstacle>();
        private int m_CurrentObstacleIndex;

        private Sequence m_WinSequence;
        private ParticleSystem m_SuccessParticles;

        private bool m_IsCenteringCamera;
        private Vector3 m_CenterGoal;
        private float m_CenterStartTime;

        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            // Obstacles are sorted by trigger x, so only the next unrevealed one needs checking,
            // and at most one advances per physics step.
            if (m_HasStarted && m_Obstacles.Count > m_CurrentObstacleIndex)
            {
                if (m_MovingObject.transform.position.x >= m_Obstacles[m_CurrentObstacleIndex].TriggerPosition)
                {
                    // Gateless obstacles were already shown when built, so they are passed over
                    // without a sound or a second Show.
                    if (m_Obstacles[m_CurrentObstacleIndex].Obstacle.HasAnimationIntro)
                    {
                        GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = ON_VINE_OUT_EVENT });
                        m_Obstacles[m_CurrentObstacleIndex].Obstacle.Show();
                    }
                    
                    m_CurrentObstacleIndex++;
                }
            }

            // The visuals follow the physics object's rotation and scale each step; position is
            // not copied here.
            if (m_MovingObjectVisuals != null)
            {
                m_MovingObjectVisuals.transform.rotation = m_MovingObject.transform.rotation;
                m_MovingObjectVisuals.transform.localScale = m_MovingObject.transform.localScale;
            }
        }

        public override void ResetState()
        {
            base.ResetState();

            if (m_WinSequence != null)
            {
                m_WinSequence.Kill();
                m_WinSequence = null;
            }

            // Restores the position cached in AssignVisualReferences, because MoveCamera drags the
            // background along with the camera during play.
            if (m_GenericBackgroundTransform != null)
            {
                m_GenericBackgroundTransform.position = m_GenericBackgroundCachedPosition;
                m_GenericBackgroundTransform = null;
            }

            m_CurrentFirstPathIndex = 0;
            m_CurrentSecondPathIndex = 1;

            m_NextPointX = 0;

            m_MovingObjectAnimator = null;

            if (m_SuccessParticles != null)
            {
                m_SuccessParticles.Stop();
                m_SuccessParticles.gameObject.SetActive(false);
            }

            // Each sequencer was added to this controller's game object in LoadLevel, so it is
            // destroyed here rather than staying attached across rounds.
            for (int i = 0; i < m_Obstacles.Count; i++)
            {
                m_Obstacles[i].Obstacle.Reset();
                Destroy(m_Obstacles[i].Obstacle.m_SpriteSequencer);
            }

            m_MovingObject.transform.localEulerAngles = Vector3.zero;
            m_MovingObject.transform.localScale = Vector3.one;

            m_Obstacles.Clear();
            // Pairs with the AddEventHandler call in SetState.
            GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(HandleGameEvent);

            m_OnlyFollowVertical = false;

            m_IsCenteringCamera = false;
            m_CenterGoal = Vector3.zero;
        }

        public override void OnSuccess()
        {
            PlaySuccessAnimation();
        }

        public override void OnFail()
        {
            // Cancels the looping sound that HandleGameEvent started under the ON_GAME_BEGIN key.
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = "STOP_LOOPING_SFX_EVENT", SFXToCancel = ON_GAME_BEGIN_EVENT });
            base.OnFail();
        }

        public void FadeWingSFX()
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = "STOP_LOOPING_SFX_EVENT", SFXToCancel = ON_GAME_BEGIN_EVENT });
        }

        /// <summary>
        /// Being caught by the scrolling screen counts as a loss.
        /// </summary>
        protected override void OnScreenCaughtUp()
        {
            OnFail();
        }

        public override void Initialize(AssetVisual visuals, int difficultyIndex, TelraTia.SeededRandom.Random random)
        {
            base.Initialize(visuals, difficultyIndex, random);
            m_OnlyFollowVertical = false;
        }

        protected override void AssignVisualReferences(AssetVisual visuals)
        {
            base.AssignVisualReferences(visuals);

            // The background's starting world position is cached so ResetState can undo the moves
            // made while following the camera.
            m_GenericBackgroundTransform = visuals.GetAsset<Transform>(GENERIC_BACKGROUND_TRANSFORM_KEY);
            m_GenericBackgroundCachedPosition = m_GenericBackgroundTransform.position;
            m_Background.Set(eCharacterName.BUMBLEBEE, visuals);

            m_MovingObjectAnimator = m_MovingObjectVisuals.GetComponentInChildren<LandanoAnimator>(true);
            if (m_MovingObjectAnimator != null)
            {
                // The idle animation replaces anything queued and loops.
                Hashtable parameters = new Hashtable();
                parameters[LandanoAnimator.eAnimationParameters.QUEUE] = false;
                parameters[LandanoAnimator.eAnimationParameters.WRAP_MODE] = WrapMode.Loop;
                m_MovingObjectAnimator.Play(BEE_ANIMATION_KEY, parameters);
            }

            m_SuccessParticles = m_MovingObjectVisuals.transform.Find(SUCCESS_PARTICLES).GetComponent<ParticleSystem>();
        }

        protected override void MoveCamera()
        {
            base.MoveCamera();
            // During play, the background takes the camera's x and y but keeps its own z, so its
            // depth never changes.
            if (m_HasStarted && m_MainCameraTransform != null && m_GenericBackgroundTransform != null)
            {
                Vector3 cameraPosition = m_MainCameraTransform.position;
                cameraPosition.z = m_GenericBackgroundTransform.position.z;
                m_GenericBackgroundTransform.position = cameraPosition;
            }
            else if (m_IsCenteringCamera)
            {
                // This recentering branch runs only when the first branch does not, for example
                // once play has stopped. Despite its name, m_CenterStartTime accumulates elapsed
                // time.
                m_CenterStartTime += Time.deltaTime;
                float t = m_CenterStartTime / RECENTER_DURATION;
                if (t > 1)
                {
                    t = 1;
                    m_IsCenteringCamera = false;
                }

                // Lerp starts from the camera's current position each frame, with t rising to 1
                // over 0.5 seconds. So the pan closes quickly and lands exactly on the goal once t
                // reaches 1. For instance, at t = 0.5 the camera covers half the remaining gap in
                // that frame.
                m_MainCameraTransform.position = Vector3.Lerp(m_MainCameraTransform.position, m_CenterGoal, t);
            }

        }

        protected override void SetState(AssetVisual visuals, int difficultyIndex)
        {
            base.SetState(visuals, difficultyIndex);

            GameEventDispatcher.AddEventHandler<BaseGameEvent>(HandleGameEvent);
        }

        protected override void LoadLevel(int difficultyIndex, AssetVisual visuals)
        {
            base.LoadLevel(difficultyIndex, visuals);

            m_Obstacles = new List<VentObstacle>();
            // Each child of Obstacles must contain Anchor/PlantObject/Animator. Gate and Sparks
            // may be absent, and a missing Gate gives an obstacle without an intro.
            Transform obstacleHolder = m_Level.transform.Find(OBSTACLE_HOLDER_KEY);
            for (int i = 0; i < obstacleHolder.childCount; i++)
            {
                VentObstacle obstacle = new VentObstacle();

                Transform holder = obstacleHolder.GetChild(i);
                Transform gate = holder.transform.Find(GATE_OBJECT_KEY);
                Transform anchor = holder.transform.Find(ANCHOR_OBJECT_KEY);
                Transform movingPart = anchor.Find(OBSTACLE_MOVING_PART_KEY);
                Transform animator = movingPart.Find(OBSTACLE_ANIMATOR_KEY);
                Transform particleTransform = holder.transform.Find(OBSTACLE_PARTICLE_KEY);
                ParticleSystem particles = null;
                if (particleTransform != null)
                {
                    particles = particleTransform.GetComponent<ParticleSystem>();
                }

                LandanoSprite landanoSprite = animator.GetComponent<LandanoSprite>();
                // A separate sequencer per obstacle is added to the controller rather than to the
                // plant, which is why ResetState destroys them.
                LandanoSpriteSequencer sequencer = gameObject.AddComponent<LandanoSpriteSequencer>();
                sequencer.AssignLandanoSprite(landanoSprite);
                sequencer.SetSequence(VINE_ANIMATION_SEQUENCE);

                // Example: a holder at x 2000 triggers once the object reaches x 1500.
                obstacle.TriggerPosition = holder.position.x - OBSTACLE_TRIGGER_DISTANCE;
                obstacle.Obstacle = new EscapeTheVentPlant(movingPart, gate, sequencer, particles);

                m_Obstacles.Add(obstacle);
            }

            // Sorting ascending by trigger x lets FixedUpdate use a single advancing index,
            // whatever the child order in the hierarchy.
            m_Obstacles.Sort((x, y) =>
            {
                return x.TriggerPosition.CompareTo(y.TriggerPosition);
            });

            m_CurrentObstacleIndex = 0;
        }

        protected override void OnInstantDeathCollision()
        {
            base.OnInstantDeathCollision();

            OnFail();
        }

        private void PlaySuccessAnimation()
        {
            m_WinSequence = DOTween.Sequence();

            if (m_SuccessParticles != null)
            {
                m_SuccessParticles.gameObject.SetActive(true);
                m_SuccessParticles.Play();
            }

            // Example: a goal center of (800, 200) gives a glide target of (800, 150) at the
            // object's current z.
            m_CenterGoal = new Vector3(m_Goal.bounds.center.x, m_Goal.bounds.center.y - ROTATION_RADIUS, m_MovingObject.transform.position.z);

            // OnComplete is attached to the sequence, so the base success logic runs only after
            // the 0.5-second linear glide finishes.
            m_WinSequence
                .Append(
                    m_MovingObject.transform.DOMove(
                        m_CenterGoal,
                        RECENTER_DURATION))
                        .SetEase(Ease.Linear)
                        .OnComplete(base.OnSuccess);

            // The camera pans only if it sits left of the target. It keeps its own y and z, so the
            // pan is purely horizontal.
            if (m_MainCameraTransform.position.x < m_CenterGoal.x)
            {
                m_CenterGoal.z = m_MainCameraTransform.position.z;
                m_CenterGoal.y = m_MainCameraTransform.position.y;
                m_CenterStartTime = 0;
                m_IsCenteringCamera = true;
            }

            m_WinSequence.Play();
        }

        private void HandleGameEvent(BaseGameEvent eventData)
        {
            // The looping wing sound starts when the transition out begins. It is keyed by
            // ON_GAME_BEGIN so that OnFail and FadeWingSFX can cancel it.
            if (eventData.Key == "TRANSITION_OUT_BEGIN_EVENT")
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = ON_GAME_BEGIN_EVENT });
            }
        }
    }
}
