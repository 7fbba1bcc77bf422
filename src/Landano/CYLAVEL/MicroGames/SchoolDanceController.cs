/*
 * Runs the school dance protect micro game with NoteProjectile notes that become tappable halfway
 * through their flight and stay in place when hit. It picks a random note sprite per throw, plays
 * hit or miss sounds, keeps the characters dancing while notes are thrown, and shows a hand hint
 * timed to the first tappable moment. After the out transition begins, it loops the dance with a
 * pose-switch sound every half second. A failure plays the miss animation once, stops the pose
 * timer and freezes each note.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using TelraTia;
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MicroGames
{
    public class SchoolDanceController : ProtectController
    {
        private const string CHARACTER_ANIMATOR_KEY = "Characters";
        private const string CHARACTER_DANCE_ANIMATION_KEY = "Dance";
        private const string CHARACTER_MISS_ANIMATION_KEY = "Woops";

        private const string DISCO_BALL_ANIMATOR_KEY = "DiscoBall";
        private const string DISCO_BALL_ANIMATION_KEY = "Idle";

        private const float TAP_FROM_RATIO = 0.5f;
        private const bool REMOVE_ON_HIT = false;

        private const string HIT_SFX = "CYLAVEL_WwDnc_Hit";
        private const string MISS_SFX = "CYLAVEL_WwDnc_Miss";
        private const string POSE_SWITCH_SFX = "CYLAVEL_WwDnc_PoseSwitch";

        private const float DELAY_FOR_BEAT = 0.5f;

        /// <summary>
        /// Base keys for OnTrow; NoteProjectile appends "_Off" to them for the untappable look.
        /// </summary>
        private readonly List<string> NOTE_TYPE_SPRITE_KEYS = new List<string>() { "MusicNote01", "MusicNote02" };


        private LandanoAnimator m_CharacterAnimator;
        private LandanoAnimator m_DiscoBallAnimator;

        /// <summary>
        /// Both timers are created on demand and stepped in Update; null means inactive.
        /// </summary>
        private Timer m_HintTapTimer = null;
        private Timer m_DanceTimer = null;

        protected override float HitFromRatio => TAP_FROM_RATIO;
        protected override bool RemoveProjectileOnHit => REMOVE_ON_HIT;
        public override string MicroGameConfigKey => "SchoolDance";


        protected override void Update()
        {
            base.Update();

            if(m_HintTapTimer != null)
            {
                m_HintTapTimer.Update();
            }

            if(m_DanceTimer != null)
            {
                m_DanceTimer.Update();
            }
        }

        public override void OnBegin()
        {
            base.OnBegin();

            // The hand hint is shown one frame after the base begin rather than within it.
            DelayCall.ByOneFrame(ShowHandHint);
        }

        protected override void OnTouchBegan(TouchEvent evt)
        {
            base.OnTouchBegan(evt);

            // Any touch ends the hint.
            m_Context.StopHandHint();
        }

        public override void Initialize(ProtectContext context, AssetVisual visuals, int difficultyIndex, TelraTia.SeededRandom.Random random)
        {
            base.Initialize(context, visuals, difficultyIndex, random);
            // Listens to game events until OnGameEverHandled runs once.
            GameEventDispatcher.AddEventHandler<BaseGameEvent>(OnGameEverHandled);
        }

        private void OnGameEverHandled(BaseGameEvent eventData)
        {
            // The handler removes itself before checking the key, so it acts only on the first
            // event it receives.
            GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(OnGameEverHandled);

            if (eventData.Key == "TRANSITION_OUT_BEGIN_EVENT")
            {
                // Stopping first and then playing without queueing replaces whatever is running
                // with a looping dance.
                m_CharacterAnimator.Stop();

                var animParams = new Hashtable();
                animParams[LandanoAnimator.eAnimationParameters.QUEUE] = false;
                animParams[LandanoAnimator.eAnimationParameters.WRAP_MODE] = WrapMode.Loop;

                m_CharacterAnimator.Play(CHARACTER_DANCE_ANIMATION_KEY, animParams);

                // A 0.5 s timer whose callback restarts it, producing a pose-switch sound every
                // half second until the field is set to null.
                m_DanceTimer = new Timer(DELAY_FOR_BEAT, false);
                m_DanceTimer.m_OnDone = OnDanceChangedPose;
                m_DanceTimer.Start();
            }
        }

        public override void ResetState()
        {
            base.ResetState();
            // Dropping the timer stops the pose sound, because Update skips a null timer.
            m_DanceTimer = null;
        }
        
        public override void OnFail()
        {
            base.OnFail();

            m_DanceTimer = null;

            if (m_CharacterAnimator != null)
            {
                var animParams = new Hashtable();
                animParams[LandanoAnimator.eAnimationParameters.QUEUE] = false;
                animParams[LandanoAnimator.eAnimationParameters.WRAP_MODE] = WrapMode.Once;

                m_CharacterAnimator.Play(CHARACTER_MISS_ANIMATION_KEY, animParams);
            }

            // Each note in the pool is frozen.
            foreach(var note in m_Projectiles)
            {
                note.Freeze();
            }
        }

        protected void ShowHandHint()
        {
            if (m_HandHintAnchor != null)
            {
                Vector2 screenPoint = m_HandHintAnchor.position;

                Vector3 targetPoint = screenPoint;

                // Only x and y come from the projectile end position; z stays as the anchor's.
                targetPoint.x = m_ProjectileEndPosition.x;
                targetPoint.y = m_ProjectileEndPosition.y;

                m_Context.StartHandHint(targetPoint);

                // Fires when the first note becomes tappable: for example, a hint delay of 1 s and
                // a duration of 2 s give 1 + 2 * 0.5 = 2 s.
                m_HintTapTimer = new Timer(FirstProjectileDelayForHint + m_Config.ProjectileDuration[m_CurrentDifficultyIndex] * TAP_FROM_RATIO);

                // Added with += so PlayHandHint runs when the timer finishes.
                m_HintTapTimer.m_OnDone += m_Context.PlayHandHint;

                m_HintTapTimer.Start();
            }
        }

        protected override void AssignVisualReferences(AssetVisual visuals)
        {
            base.AssignVisualReferences(visuals);

            m_CharacterAnimator = visuals.GetAsset<LandanoAnimator>(CHARACTER_ANIMATOR_KEY);
            m_DiscoBallAnimator = visuals.GetAsset<LandanoAnimator>(DISCO_BALL_ANIMATOR_KEY);

            // The disco ball, if present, loops its idle animation as soon as visuals are
            // assigned.
            if(m_DiscoBallAnimator != null)
            {
                var animParams = new Hashtable();
                animParams[LandanoAnimator.eAnimationParameters.QUEUE] = false;
                animParams[LandanoAnimator.eAnimationParameters.WRAP_MODE] = WrapMode.Loop;

                m_DiscoBallAnimator.Play(DISCO_BALL_ANIMATION_KEY, animParams);
            }
        }

        protected override void CreateProjectilePool(AssetVisual visuals)
        {
            GameObject projectileHolder = visuals.GetAsset<Transform>(PROJECTILE_HOLDER_KEY).gameObject;

            // Includes inactive children and the holder itself. Only objects with both a
            // LandanoSprite and a BoxCollider2D become notes.
            Transform[] projectileObjects = projectileHolder.GetComponentsInChildren<Transform>(true);

            // Clearing first keeps the pool from holding notes built for a previous visual.
            m_Projectiles.Clear();

            for(int i = 0; i < projectileObjects.Length; i++)
            {
                var sprite = projectileObjects[i].GetComponent<LandanoSprite>();
                var collider = projectileObjects[i].GetComponent<BoxCollider2D>();
                
                if(sprite != null && collider != null)
                {
                    // Each note uses the blocking collider as its target.
                    var projectile = new NoteProjectile(collider, sprite, m_BlockingObjectCollider);

                    m_Projectiles.Add(projectile);
                }
            }
        }

        protected override void OnTrow(ProtectProjectile projectile)
        {
            base.OnTrow(projectile);

            // Picks one of the two note types at random; SwitchSprite then chooses the on or off
            // variant from the current ratio.
            projectile.SwitchSprite(NOTE_TYPE_SPRITE_KEYS[m_Random.Range(0, NOTE_TYPE_SPRITE_KEYS.Count)]);
        }

        protected override void AssignBlockingObjectCollider(AssetVisual visuals)
        {
            // The blocking object is looked up as a circle collider.
            m_BlockingObjectCollider = visuals.GetAsset<CircleCollider2D>(BLOCKING_OBJECT_COLLIDER_KEY);
        }

        protected override void StartThrowing(State state)
        {
            base.StartThrowing(state);

            // Skipped while the dance is already playing, so each throw does not restart it.
            if (m_CharacterAnimator != null && !m_CharacterAnimator.IsPlaying(CHARACTER_DANCE_ANIMATION_KEY))
            {
                var animParams = new Hashtable();
                animParams[LandanoAnimator.eAnimationParameters.QUEUE] = false;
                animParams[LandanoAnimator.eAnimationParameters.WRAP_MODE] = WrapMode.Loop;

                m_CharacterAnimator.Play(CHARACTER_DANCE_ANIMATION_KEY, animParams);
            }
        }

        protected override void OnHit(ProtectProjectile projectile)
        {
            // The sound depends on whether the note was blocked and is dispatched before the base
            // hit handling.
            if(projectile.IsBlocked)
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = HIT_SFX });
            }
            else
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = MISS_SFX });
            }

            base.OnHit(projectile);
        }

        private void OnDanceChangedPose()
        {
            // Restarting inside its own done callback makes the timer repeat.
            m_DanceTimer.Restart();
            
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = POSE_SWITCH_SFX });
        }
    }
}
