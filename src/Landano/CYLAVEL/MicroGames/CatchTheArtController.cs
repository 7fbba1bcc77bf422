/*
 * Runs the catch-the-art variant of the protect game. Art projectiles are thrown down from the
 * top. The player drags a net horizontally, and a floating character trails the finger at a
 * quarter of its x. Blocked hits play a net bounce and a particle poof; unblocked hits play a
 * sound and a "clonk" pop-up. A self-restarting timer blinks the gallery alarm sprites for as long
 * as visuals are assigned. A separate camera controller is set up with the visuals, snapped to the
 * thief's height on Initialize, and restored on ResetState. Success and fail both stop the city
 * ambience loop and switch the characters to their end sprites.
 */
namespace Landano.CYLAVEL.MicroGames
{
    using Landano.CYLAVEL.AudioSystem;
    using Landano.CYLAVEL.Common;
    using Landano.CYLAVEL.GameEvents;
    using DG.Tweening;
    using System.Collections.Generic;
    using UnityEngine;

    public class CatchTheArtController : ProtectController
    {
        /// <summary>
        /// Min and max are both 1, so every projectile gets the same size.
        /// </summary>
        protected override Vector2 MinMaxProjectileSize
        {
            get
            {
                return MIN_MAX_PROJECTILE_SIZE;
            }
        }

        protected override float ProjectileRotationOverTime
        {
            get
            {
                return ART_ROTATION_OVER_DISTANCE;
            }
        }

        protected override float HitFromRatio
        {
            get
            {
                return HIT_FROM_RATIO_CATCH_THE_ART;
            }
        }

        /// <summary>
        /// These fixed positions make the tutorial projectile fall straight down at x = -250, from
        /// y 1164 to y 251.
        /// </summary>
        protected override Vector3? FTUXProjectileStartPosition
        {
            get
            {
                return FTUX_START_POSITION;
            }
        }

        protected override Vector3? FTUXProjectileEndPosition
        {
            get
            {
                return FTUX_END_POSITION;
            }
        }

        #region Constants
        private const float GALLERY_ALARM_TIME = 0.6f;
        private const float ZATANNA_LERP_SPEED = 4f;
        private const float ZATANNA_FLOAT_SPEED = 2f;
        private const float ZATANNA_FLOAT_AMOUNT = 40f;
        private const float ZATANNA_MOVEMENT_AMOUNT = 0.25f;
        private const float NET_HIT_SCALE_UP_DURATION = 0.5f;
        private const float FAIL_SCALE_UP_DURATION = 0.65f;
        private const float ART_ROTATION_OVER_DISTANCE = 180f;
        private const float HIT_FROM_RATIO_CATCH_THE_ART = 0.9f;
        private const float TROW_ANIMATION_DURATION_RATIO = 0.5f;

        private const string GALLERY_FACE_BUDGESPRITE_KEY = "GalleryAlarm";
        private const string GALLERY_SIGN_BUDGESPRITE_KEY = "GallerySignAlarm";
        private const string CRASH_OBJECT_KEY = "Clonk";
        private const string CRASH_TEXT_KEY = "ClonkText";
        private const string NET_BUDGESPRITE_KEY = "BlockingObject";
        private const string ART_POOF_KEY = "Bunny_Poof_Emitter";
        private const string ZATANNA_BUDGESPRITE_KEY = "Zatanna";
        private const string ZATANNA_WON_KEY = "Zatanna";
        private const string ZATANNA_LOST_KEY = "Zatanna";
        public const string ZATANNA_VISUAL_NAME = "Zatanna";
        private const string CATWOMAN_BUDGESPRITE_KEY = "CatWoman";
        private const string CATWOMAN_START_KEY = "Catwoman_01";
        private const string CATWOMAN_RIP_KEY = "Catwoman_02";
        private const string CATWOMAN_WON_KEY = "Catwoman_03";
        private const string CATWOMAN_LOST_KEY = "Catwoman_03";

        private const string CITY_AMBIANCE_LOOP_SFX = "CYLAVEL_IG_Amb_CityExt";
        private const string ITEM_DROP_SFX = "CYLAVEL_ZtCa_ItemDrop";
        private const string MISS_SFX = "CYLAVEL_ZtCa_Miss";
        private const string CATCH_SFX = "CYLAVEL_ZtCa_Catch";

        private readonly Vector3 FTUX_START_POSITION = new Vector3(-250f, 1164f, 0f);
        private readonly Vector3 FTUX_END_POSITION = new Vector3(-250f, 251f, 0f);
        private readonly Vector2 MIN_MAX_PROJECTILE_SIZE = new Vector2(1f, 1f);
        /// <summary>
        /// The two alarm colors differ only in alpha, so toggling shows or hides the sprites
        /// without tinting them.
        /// </summary>
        private readonly Color ALARM_ON_COLOR = new Color(1f, 1f, 1f, 1f);
        private readonly Color ALARM_OFF_COLOR = new Color(1f, 1f, 1f, 0f);
        private readonly Vector3 NET_HIT_START_SCALE = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// Used as the punch vector, so the net briefly narrows on x and stretches on y before
        /// springing back.
        /// </summary>
        private readonly Vector3 NET_HIT_UP_SCALE = new Vector3(-0.1f, 0.4f, 0.1f);
        private readonly Vector3 FLASH_HIT_START_SCALE = new Vector3(0f, 0f, 1f);
        private readonly Vector3 CLONK_END_SCALE = new Vector3(1.5f, 1.5f, 1f);
        /// <summary>
        /// One key is picked per throw to give each projectile a random art sprite.
        /// </summary>
        private readonly List<string> ART_TYPE_SPRITE_KEYS = new List<string>()
        {
            "Stolen_FramedArt",
            "Stolen_RolledUpPainting",
            "Stolen_Sculpture",
            "Stolen_Urn_01",
            "Stolen_Urn_02",
            "Stolen_Urn_03",
            "Stolen_Urn_04",
            "Stolen_Shield"
        };
        #endregion

        #region Inspector
        [SerializeField]
        protected StepsUpBackground m_Background;
        /// <summary>
        /// x is the leftmost and y the rightmost world x the net may reach.
        /// </summary>
        [SerializeField]
        protected Vector2 m_BlockerLimits;
        [SerializeField]
        protected CatchTheArtCameraController m_CameraController;
        #endregion

        #region Private Fields
        /// <summary>
        /// Started on each throw; it is stopped and its callback cleared on success and fail so it
        /// cannot fire after the round ends.
        /// </summary>
        private Timer m_SpriteSwapTimer = new Timer(0f, false);
        private bool m_IsFirstProjectile = true;
        private Vector3 m_TargetZatannaPosition = new Vector3(0f, 0f, 0f);
        private Vector3 m_ZatannaStartPosition = new Vector3(0f, 0f, 0f);

        #region Game objects
        private LandanoSprite m_Carol = null;
        private LandanoSprite m_Net = null;
        private LandanoSprite m_CatWoman = null;
        private LandanoSprite m_Zatanna = null;
        private LandanoSprite m_GalleryFace = null;
        private LandanoSprite m_GallerySign = null;

        private Transform m_Clonk = null;
        private Transform m_ClonkText = null;
        private MeshRenderer m_Flash = null;

        private ParticleSystem m_Poof;
        #endregion

        #region Visual timers/animations
        private Timer m_GalleryAlarmTimer = null;

        private Sequence m_BounceSequence = null;
        #endregion

        #region Audio - off and on
        /// <summary>
        /// Tracks which half of the blink cycle the alarm sprites are in.
        /// </summary>
        private bool m_GalleryAlarmOn = false;
        #endregion
        #endregion

        #region Update calls
        protected override void Update()
        {
            base.Update();

            // The alarm timer is null before visuals are assigned and after ResetState, so both
            // timers are null-checked.
            if (m_SpriteSwapTimer != null)
            {
                m_SpriteSwapTimer.Update();
            }

            if (m_GalleryAlarmTimer != null)
            {
                m_GalleryAlarmTimer.Update();
            }
        }
        
        private void LateUpdate()
        {
            // LateUpdate runs after the camera controller's Update, so the background reads this
            // frame's camera y.
            m_Background.Ratio = m_CameraController.Ratio;

            // Zatanna movement
            if (m_Zatanna != null)
            {
                Vector3 target = m_TargetZatannaPosition;
                // The target y bobs ±40 units around the start y as a sine at 2 rad/s, a period of
                // about 3.1 s, while x comes from MoveZatanna.
                target.y = m_ZatannaStartPosition.y + Mathf.Sin(Time.time * ZATANNA_FLOAT_SPEED) * ZATANNA_FLOAT_AMOUNT;
                // Lerp factor deltaTime × 4 smooths both the bob and the finger-driven x shift.
                m_Zatanna.transform.position = Vector3.Lerp(m_Zatanna.transform.position, target, Time.deltaTime * ZATANNA_LERP_SPEED);
            }
        }
        #endregion

        #region MicroGame Overrides
        public override void OnBegin()
        {
            base.OnBegin();

            // The hint is delayed one frame, likely so positions set during begin are in place
            // before it reads them.
            DelayCall.ByOneFrame(ShowHandHint);
        }

        public override void OnSuccess()
        {
            // Success and fail are both guarded by m_IsPlaying, so only the first end event of a
            // round has effect.
            if (m_IsPlaying)
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
                {
                    Key = "STOP_LOOPING_SFX_EVENT",
                    SFXToCancel = CITY_AMBIANCE_LOOP_SFX
                });

                if (m_CatWoman != null)
                {
                    m_CatWoman.SwitchSprite(CATWOMAN_WON_KEY);
                }
                if (m_Zatanna != null)
                {
                    m_Zatanna.SwitchSprite(ZATANNA_WON_KEY);
                }

                m_SpriteSwapTimer.Stop();
                m_SpriteSwapTimer.m_OnDone = null;
                // This sends the camera back to the start transform instead of following.
                m_CameraController.UseStartTransform = true;

                base.OnSuccess();
            }
        }

        public override void OnFail()
        {
            if (m_IsPlaying)
            {
                if (m_CatWoman != null)
                {
                    m_CatWoman.SwitchSprite(CATWOMAN_LOST_KEY);
                }
                if (m_Zatanna != null)
                {
                    m_Zatanna.SwitchSprite(ZATANNA_LOST_KEY);
                }

                m_SpriteSwapTimer.Stop();
                m_SpriteSwapTimer.m_OnDone = null;

                base.OnFail();

                // The projectiles are frozen after base.OnFail has run.
                foreach (ProtectProjectile projectile in m_Projectiles)
                {
                    projectile.Freeze();
                }

                GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
                {
                    Key = "STOP_LOOPING_SFX_EVENT",
                    SFXToCancel = CITY_AMBIANCE_LOOP_SFX
                });
            }
        }
        #endregion

        public void PlayIntroAnimation()
        {
            if (m_CatWoman != null)
            {
                m_CatWoman.SwitchSprite(CATWOMAN_RIP_KEY);
            }
        }

        protected void ShowHandHint()
        {
            if (m_HandHintAnchor != null)
            {
                // The hint slides horizontally. It starts at the anchor and ends at the projectile
                // end x, keeping the anchor's y.
                Vector2 start = m_HandHintAnchor.position;
                Vector2 end = m_HandHintAnchor.position;
                end.x = m_ProjectileEndPosition.x;

                m_Context.StartHandHint(start, end);
            }
        }

        protected override void OnTrow(ProtectProjectile projectile)
        {
            base.OnTrow(projectile);

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
            {
                Key = ITEM_DROP_SFX
            });

            // Uses the seeded random, so art choices repeat for the same seed.
            projectile.SwitchSprite(ART_TYPE_SPRITE_KEYS[m_Random.Range(0, ART_TYPE_SPRITE_KEYS.Count)]);

            // The duration is half the current difficulty's throw interval. Example: a 2 s
            // interval gives a 1 s timer ending in SetSpriteToIdle.
            m_SpriteSwapTimer.Start(m_Config.ProjectileInterval[m_CurrentDifficultyIndex] * TROW_ANIMATION_DURATION_RATIO);
            m_SpriteSwapTimer.m_OnDone = SetSpriteToIdle;
        }

        protected override void AssignVisualReferences(AssetVisual visuals)
        {
            base.AssignVisualReferences(visuals);

            m_Net = visuals.GetAsset<LandanoSprite>(NET_BUDGESPRITE_KEY);

            m_CatWoman = visuals.GetAsset<LandanoSprite>(CATWOMAN_BUDGESPRITE_KEY);
            // Every assignment puts the thief back on the start sprite.
            m_CatWoman.SwitchSprite(CATWOMAN_START_KEY);

            m_Zatanna = visuals.GetAsset<LandanoSprite>(ZATANNA_VISUAL_NAME);
            m_ZatannaStartPosition = m_Zatanna.transform.position;
            m_TargetZatannaPosition = m_ZatannaStartPosition;

            m_Poof = visuals.GetAsset<ParticleSystem>(ART_POOF_KEY);
            // The poof is stopped so it only plays on a blocked hit.
            m_Poof.Stop();

            m_GalleryFace = visuals.GetAsset<LandanoSprite>(GALLERY_FACE_BUDGESPRITE_KEY);
            m_GalleryFace.color = ALARM_OFF_COLOR;
            m_GallerySign = visuals.GetAsset<LandanoSprite>(GALLERY_SIGN_BUDGESPRITE_KEY);
            m_GallerySign.color = ALARM_OFF_COLOR;

            m_Clonk = visuals.GetAsset<Transform>(CRASH_OBJECT_KEY);
            m_Clonk.gameObject.SetActive(false);
            m_ClonkText = visuals.GetAsset<Transform>(CRASH_TEXT_KEY);

            // A fresh timer each assignment means exactly one ToggleGalleryAlarm handler, even
            // though += is used.
            m_GalleryAlarmTimer = new Timer(GALLERY_ALARM_TIME, false);
            m_GalleryAlarmTimer.m_OnDone += ToggleGalleryAlarm;
            m_GalleryAlarmTimer.Start();

            // The camera is set up here, so its initial state is captured whenever the game's
            // visuals are assigned.
            m_CameraController.AssignVisual(visuals);

            // m_IsFirstProjectile is set back to true on every assignment.
            m_IsFirstProjectile = true;
        }

        /// <summary>
        /// Each call flips both sprites between fully visible and invisible and restarts the 0.6 s
        /// timer. This gives a blink with a 1.2 s full cycle that runs until the timer is dropped.
        /// </summary>
        protected void ToggleGalleryAlarm()
        {
            if (m_GalleryAlarmOn)
            {
                m_GalleryFace.color = ALARM_OFF_COLOR;
                m_GallerySign.color = ALARM_OFF_COLOR;

                m_GalleryAlarmOn = false;
            }
            else
            {
                m_GalleryFace.color = ALARM_ON_COLOR;
                m_GallerySign.color = ALARM_ON_COLOR;

                m_GalleryAlarmOn = true;
            }

            m_GalleryAlarmTimer.Start();
        }

        protected override void OnTouchBegan(TouchEvent evt)
        {
            if(!m_IsPlaying)
            {
                return;
            }

            m_Context.StopHandHint();

            // When the blocker is configured to turn off on finger up, a new touch turns it and
            // its collider back on and clears m_HasEnabledOneFrame.
            if (m_DisableBlockerOnFingerUp)
            {
                m_HasEnabledOneFrame = false;
                m_BlockingObject.gameObject.SetActive(true);
                m_BlockingObjectCollider.enabled = true;
            }

            // The net and the character move on touch start too, so the net jumps under the finger
            // at once.
            MoveBlockingObject();
            MoveZatanna();
        }

        protected override void OnTouchMoved(TouchEvent evt)
        {
            if (!m_IsPlaying)
            {
                return;
            }

            MoveBlockingObject();
            MoveZatanna();
        }

        protected void MoveBlockingObject()
        {
            Vector3 position = m_BlockingObject.position;
            position.x = m_FollowAnchor.position.x;
            // Example: with limits (-300, 300), a finger at x = 450 puts the net at 300.
            position.x = Mathf.Clamp(position.x, m_BlockerLimits.x, m_BlockerLimits.y);

            m_BlockingObject.position = position;
        }

        protected void MoveZatanna()
        {
            Vector3 targetPosition = m_Zatanna.transform.position;
            // Example: a finger at x = 400 targets x = 100. The y set here is discarded because
            // LateUpdate recomputes y from the float.
            targetPosition.x = m_FollowAnchor.position.x * ZATANNA_MOVEMENT_AMOUNT;

            m_TargetZatannaPosition = targetPosition;
        }

        protected override void OnHit(ProtectProjectile projectile)
        {
            base.OnHit(projectile);

            // A blocked projectile plays the catch effects. An unblocked one plays the miss
            // effects only if it has a hit location, and one with neither plays nothing.
            if (projectile.IsBlocked)
            {
                if (projectile.HitLocation.HasValue)
                {
                    Vector3 position = projectile.HitLocation.Value;
                    // The poof keeps its own z so its depth against the sprites stays the same.
                    position.z = m_Poof.transform.position.z;
                    m_Poof.transform.position = position;
                }

                PlayNetBounce();

                PlayHitPoof();
            }
            else if (projectile.HitLocation.HasValue)
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
                {
                    Key = MISS_SFX
                });

                PlayFailAnimation(projectile.HitLocation.Value);
            }
        }

        public override void Initialize(ProtectContext context, AssetVisual visuals, int difficultyIndex, TelraTia.SeededRandom.Random random)
        {
            base.Initialize(context, visuals, difficultyIndex, random);

            // Snaps the camera to the thief's height without easing. m_CatWoman must already be
            // set here, which happens in AssignVisualReferences.
            m_CameraController.ForcePosition(m_CatWoman.transform.position.y);
        }

        public override void ResetState()
        {
            base.ResetState();

            if (m_Zatanna != null)
            {
                // Zatanna is moved back before the reference is dropped, so the next round starts
                // from the same spot.
                m_Zatanna.transform.position = m_ZatannaStartPosition;
            }

            m_CameraController.Clear();
            // With these set to null, Update stops ticking the alarm, and the null checks in
            // LateUpdate, OnSuccess, OnFail and PlayIntroAnimation skip work until visuals are
            // assigned again.
            m_GalleryAlarmTimer = null;
            m_CatWoman = null;
            m_Zatanna = null;
        }

        private void PlayHitPoof()
        {
            // Stop, Clear and then Play restarts the burst from empty, so quick repeated catches
            // each show a full poof.
            m_Poof.Stop();
            m_Poof.Clear();
            m_Poof.Play();
        }

        private void PlayFailAnimation(Vector3 hitLocation)
        {
            m_Clonk.gameObject.SetActive(true);
            Vector3 clonkPosition = hitLocation;
            clonkPosition.z = m_Clonk.position.z;
            // The pop-up is placed 60 units below the impact point and keeps its own depth.
            clonkPosition.y -= 60f;
            m_Clonk.position = clonkPosition;
            // Both tweens start from zero x/y scale with z at 1. The clonk bounces up to 1 in 0.65
            // s, and the text overshoots elastically to 1.5 in 1.3 s.
            m_Clonk.localScale = FLASH_HIT_START_SCALE;
            m_Clonk.transform.DOScale(Vector3.one, FAIL_SCALE_UP_DURATION).SetEase(Ease.OutBounce);

            m_ClonkText.localScale = FLASH_HIT_START_SCALE;
            m_ClonkText.transform.DOScale(CLONK_END_SCALE, 1.3f).SetEase(Ease.OutElastic);
        }

        private void PlayNetBounce()
        {
            if (m_BounceSequence != null)
            {
                // The running bounce is killed without completing, and the scale is reset below.
                // This stops rapid catches from stacking punches or leaving the net partly scaled.
                m_BounceSequence.Kill(false);
                m_BounceSequence = null;
            }

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
            {
                Key = CATCH_SFX
            });

            m_Net.transform.localScale = NET_HIT_START_SCALE;
            m_BounceSequence = DOTween.Sequence();

            m_BounceSequence.Append(
                m_Net.transform.DOPunchScale(NET_HIT_UP_SCALE, NET_HIT_SCALE_UP_DURATION, 1, 1f)
            );

            m_BounceSequence.Play();
        }

        private void SetSpriteToIdle()
        {
        }

        private void TurnFlashOff()
        {
            m_Flash.enabled = false;
        }
    }
}
