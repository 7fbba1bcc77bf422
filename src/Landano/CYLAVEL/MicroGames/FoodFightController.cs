/*
 * Runs a protect micro game in which a thrower character sends heart projectiles at a blocking
 * object the player controls. AssignVisualReferences pulls sprites, sequencers and the flash
 * renderer from the visual asset. CreateProjectilePool wraps the holder's children in
 * HeartAttackProjectile. On each throw the thrower switches to its throw sprite, and a timer
 * ticked in Update switches it back to idle after half the projectile interval. OnHit plays a
 * flash when the projectile is blocked and a splat when it is not. OnSuccess and OnFail stop the
 * looping shield sound, set the thrower's end sprite and cancel the pending idle swap.
 */
using TelraTia.SeededRandom;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;

using Debug = Landano.CYLAVEL.Debug.Debug;
using Landano.CYLAVEL.AudioSystem;


namespace Landano.CYLAVEL.MicroGames
{
    public class FoodFightController : ProtectController
    {
        //--------------------------------------------------
        // MARK:-  Consts
        //--------------------------------------------------
        private const float STAR_SAPPHIRE_PUNCH_SCALE = 0.1f;
        /// <summary>
        /// The thrower's punch adds 0.1 to each scale axis at its peak and lasts 0.25 seconds.
        /// </summary>
        private const float STAR_SAPPHIRE_PUNCH_SCALE_DURATION = 0.25f;

        /// <summary>
        /// A negative value handed to the base class through ProjectileRotationOverTime.
        /// </summary>
        private const float FOOD_ROTATION_OVER_DISTANCE = -1.0f;

        private const float HIT_FROM_RATIO_FOOD_FIGHT = 0.9f;

        /// <summary>
        /// Fraction of the current projectile interval that the throw sprite is held. An interval
        /// of 1.2 s holds it for 0.6 s.
        /// </summary>
        private const float TROW_ANIMATION_DURATION_RATIO = 0.5f;

        /// <summary>
        /// The flash fades in over 0.15 s, holds for 0.1 s and fades out over 0.15 s, for 0.4 s in
        /// total.
        /// </summary>
        private const float HIT_FLASH_FADE_DURATION = 0.15f;
        private const float HIT_FLASH_FADE_HOLD_DURATION = 0.1f;

        //--------------------------------------------------
        // MARK:-  Visual Keys
        //--------------------------------------------------
        private const string FLASH_RENDERER_KEY = "Flash";

        private const string SPLAT_LANDANO_SPRITE_KEY = "Splat";
        private const string HEART_BACKGROUND_SPRITE_KEY = "HeartBackground";

        private const string CAROL_BUDGESPRITE_KEY = "Carol";

        private const string CAROL_IDLE_KEY = "StarSapphire01";
        private const string CAROL_TROW_KEY = "StarSapphire02";
        private const string CAROL_WON_KEY = "StarSapphire03";
        private const string CAROL_LOST_KEY = "StarSapphire04";

        //--------------------------------------------------
        // MARK:-  SFX Keys
        //--------------------------------------------------
        private const string STOP_LOOPING_SFX_EVENT = "STOP_LOOPING_SFX_EVENT";
        /// <summary>
        /// The same key starts the loop in OnBegin and is passed as SFXToCancel when the loop
        /// stops, so the two uses must stay identical.
        /// </summary>
        private const string SHIELD_LOOP_SFX = "CYLAVEL_GlHa_Shield_";
        private const string WIN_SFX = "CYLAVEL_GlHa_Win";
        private const string SHIELD_OUT_SFX = "CYLAVEL_GlHa_ShieldOut";
        private const string HEART_SFX = "CYLAVEL_GlHa_Heart";
        private const string BLOCK_SFX = "CYLAVEL_GlHa_Block";

        /// <summary>
        /// Only one key is listed, so the random pick in OnTrow always returns it. Adding keys
        /// widens the choice.
        /// </summary>
        private static readonly List<string> FOOD_TYPE_SPRITE_KEYS = new List<string>()
        {
            "Projectile_Heart",
        };

        /// <summary>
        /// Frames played once at the hit point when a projectile is not blocked.
        /// </summary>
        private static readonly List<string> SPLAT_SEQUENCE = new List<string>()
        {
            "ExplosionC_01",
            "ExplosionC_02",
            "ExplosionC_03",
            "ExplosionC_04",
            "ExplosionC_05"
        };

        /// <summary>
        /// Frames looped behind the thrower from setup until OnSuccess hides them.
        /// </summary>
        private static readonly List<string> HEART_SEQUENCE = new List<string>()
        {
            "FireHeart01",
            "FireHeart02",
            "FireHeart03",
            "FireHeart04",
        };

        //--------------------------------------------------
        // MARK:-  Variables
        //--------------------------------------------------
        [SerializeField] protected InGameGenericBackground m_Background;
        [SerializeField] private LandanoSpriteSequencer m_SplatSequencer;
        [SerializeField] private LandanoSpriteSequencer m_HeartBackgroundSequencer;

        private LandanoSprite m_Carol;
        private MeshRenderer m_Flash;

        private LandanoSprite m_Splat;
        private LandanoSprite m_HeartBackground;

        /// <summary>
        /// Created with zero duration. Each throw restarts it and sets SetSpriteToIdle as its
        /// callback.
        /// </summary>
        private Timer m_SpriteSwapTimer = new Timer(0.0f, false);

        /// <summary>
        /// Z stays at 1 so that only x and y grow from zero during the flash.
        /// </summary>
        private readonly Vector3 FLASH_HIT_START_SCALE = new Vector3(0.0f, 0.0f, 1.0f);

        /// <summary>
        /// Kept so that a new hit can kill a flash that is still running.
        /// </summary>
        private Sequence m_FlashSequence;

        //--------------------------------------------------
        // MARK:-  ProtectProjectile
        //--------------------------------------------------
        protected override float ProjectileRotationOverTime => FOOD_ROTATION_OVER_DISTANCE;
        protected override float HitFromRatio => HIT_FROM_RATIO_FOOD_FIGHT;

        //--------------------------------------------------
        // MARK:-  MonoBehaviour
        //--------------------------------------------------
        protected override void Update()
        {
            base.Update();

            // The base update runs first, then the idle-swap timer is advanced.
            if (m_SpriteSwapTimer != null)
            {
                m_SpriteSwapTimer.Update();
            }
        }

        //--------------------------------------------------
        // MARK:-  ProtectProjectile
        //--------------------------------------------------
        public override void OnBegin()
        {
            base.OnBegin();

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = SHIELD_LOOP_SFX });

            // The hand hint is deferred by one frame through DelayCall instead of being shown
            // inside OnBegin.
            DelayCall.ByOneFrame(ShowHandHint);
        }

        public override void OnSuccess()
        {
            // Outside play this does nothing, so no sounds play and the sprite does not change.
            if (m_IsPlaying)
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = STOP_LOOPING_SFX_EVENT, SFXToCancel = SHIELD_LOOP_SFX });
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = WIN_SFX });
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = SHIELD_OUT_SFX });

                // Arguments are the punch vector, duration, vibrato 10 and elasticity 1.
                m_Carol.transform.DOPunchScale(Vector3.one * STAR_SAPPHIRE_PUNCH_SCALE, STAR_SAPPHIRE_PUNCH_SCALE_DURATION, 10, 1.0f);
                
                m_HeartBackground.gameObject.SetActive(false);

                // When the player succeeds, the thrower shows its lost sprite.
                m_Carol.SwitchSprite(CAROL_LOST_KEY);

                // Stopping the timer and clearing its callback keeps a pending idle swap from
                // replacing the end sprite.
                m_SpriteSwapTimer.Stop();
                m_SpriteSwapTimer.m_OnDone = null;
                base.OnSuccess();
            }
        }

        public override void OnFail()
        {
            if (m_IsPlaying)
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = STOP_LOOPING_SFX_EVENT, SFXToCancel = SHIELD_LOOP_SFX });
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = SHIELD_OUT_SFX });

                m_Carol.transform.DOPunchScale(Vector3.one * STAR_SAPPHIRE_PUNCH_SCALE, STAR_SAPPHIRE_PUNCH_SCALE_DURATION, 10, 1.0f);

                // When the player fails, the thrower shows its won sprite.
                m_Carol.SwitchSprite(CAROL_WON_KEY);

                m_SpriteSwapTimer.Stop();
                m_SpriteSwapTimer.m_OnDone = null;
                base.OnFail();

                // Runs after base.OnFail and calls Freeze on every projectile in the pool.
                foreach (ProtectProjectile projectile in m_Projectiles)
                {
                    projectile.Freeze();
                }
            }
        }

        //--------------------------------------------------
        // MARK:-  ProtectProjectile
        //--------------------------------------------------
        protected void ShowHandHint()
        {
            if (m_HandHintAnchor != null)
            {
                // Casting to Vector2 drops z. v3Pos then takes only x and y from the projectile
                // end position. The hint is given the anchor position and the end position.
                Vector2 pos = (Vector2)m_HandHintAnchor.position;
                Vector3 v3Pos = pos;

                v3Pos.x = m_ProjectileEndPosition.x;
                v3Pos.y = m_ProjectileEndPosition.y;
                m_Context.StartHandHint(pos, v3Pos);
            }
        }

        protected override void OnTrow(ProtectProjectile projectile)
        {
            base.OnTrow(projectile);

            projectile.SwitchSprite(FOOD_TYPE_SPRITE_KEYS[m_Random.Range(0, FOOD_TYPE_SPRITE_KEYS.Count)]);

            m_Carol.SwitchSprite(CAROL_TROW_KEY);

            // For example, a 1.0 s interval at the current difficulty times 0.5 brings the idle
            // sprite back after 0.5 s. Each new throw restarts the timer.
            m_SpriteSwapTimer.Start(m_Config.ProjectileInterval[m_CurrentDifficultyIndex] * TROW_ANIMATION_DURATION_RATIO);
            m_SpriteSwapTimer.m_OnDone = SetSpriteToIdle;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = HEART_SFX });
        }

        //--------------------------------------------------
        // MARK:-  MicroGameController
        //--------------------------------------------------
        protected override void AssignVisualReferences(AssetVisual visuals)
        {
            base.AssignVisualReferences(visuals);

            m_Background.Set(eCharacterName.GREEN_LANTERN, visuals);

            m_Carol = visuals.GetAsset<LandanoSprite>(CAROL_BUDGESPRITE_KEY);
            m_Carol.SwitchSprite(CAROL_IDLE_KEY);

            m_Splat = visuals.GetAsset<LandanoSprite>(SPLAT_LANDANO_SPRITE_KEY);
            m_SplatSequencer.AssignLandanoSprite(m_Splat);
            m_SplatSequencer.SetSequence(SPLAT_SEQUENCE);
            // The splat stays hidden until an unblocked hit shows it.
            m_Splat.gameObject.SetActive(false);

            m_HeartBackground = visuals.GetAsset<LandanoSprite>(HEART_BACKGROUND_SPRITE_KEY);
            m_HeartBackgroundSequencer.AssignLandanoSprite(m_HeartBackground);
            m_HeartBackgroundSequencer.SetSequence(HEART_SEQUENCE);
            m_HeartBackground.gameObject.SetActive(true);
            m_HeartBackgroundSequencer.Play(0.0f, true);

            m_Flash = visuals.GetAsset<MeshRenderer>(FLASH_RENDERER_KEY);
            // The flash stays hidden until PlayHitFlash enables it.
            m_Flash.enabled = false;
        }

        protected override void OnTouchBegan(TouchEvent evt)
        {
            // The first touch dismisses the hand hint before the base class handles the input.
            m_Context.StopHandHint();

            base.OnTouchBegan(evt);
        }

        protected override void OnTouchMoved(TouchEvent evt)
        {
            base.OnTouchMoved(evt);
        }

        protected override void OnHit(ProtectProjectile projectile)
        {
            base.OnHit(projectile);

            // If HitLocation has no value, the flash or splat stays where it was last placed.
            if(projectile.IsBlocked)
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = BLOCK_SFX });
                if (projectile.HitLocation != null)
                {
                    m_Flash.transform.position = projectile.HitLocation.Value;
                }

                PlayHitFlash();
            }
            else
            {
                // On an unblocked hit the blocking object is hidden, and the splat plays once at
                // the hit point.
                m_BlockingObject.gameObject.SetActive(false);

                m_Splat.gameObject.SetActive(true);
                if (projectile.HitLocation != null)
                {
                    m_Splat.transform.position = projectile.HitLocation.Value;
                }
                m_SplatSequencer.PlayOnce(null, true);
            }
        }

        protected override void CreateProjectilePool(AssetVisual visuals)
        {
            // Holder key from the base class. GetComponentsInChildren with true includes inactive
            // children and the holder itself.
            GameObject pool = visuals.GetAsset<Transform>(PROJECTILE_HOLDER_KEY).gameObject;
            Transform[] spriteTransforms = pool.GetComponentsInChildren<Transform>(true);

            // Every child under the holder that has both a LandanoSprite and a BoxCollider2D
            // becomes a projectile. Children missing either component, including the holder
            // itself, are skipped.
            m_Projectiles.Clear();
            for (int i = 0; i < spriteTransforms.Length; i++)
            {
                LandanoSprite sprite = spriteTransforms[i].GetComponent<LandanoSprite>();
                BoxCollider2D collider = spriteTransforms[i].GetComponent<BoxCollider2D>();
                if (sprite != null && collider != null)
                {
                    var projectile = new HeartAttackProjectile(collider, sprite, m_BlockingObjectCollider);
                    m_Projectiles.Add(projectile);
                }
            }
        }

        //--------------------------------------------------
        // MARK:-  Flash
        //--------------------------------------------------
        private void PlayHitFlash()
        {
            // Killing the previous sequence lets back-to-back blocks restart the flash instead of
            // stacking tweens.
            if (m_FlashSequence != null)
            {
                m_FlashSequence.Kill();
                m_FlashSequence = null;
            }

            // Scale and alpha are reset to zero so each flash starts from nothing.
            m_Flash.transform.localScale = FLASH_HIT_START_SCALE;

            m_Flash.enabled = true;
            m_Flash.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

            // Timeline: from 0 to 0.15 s the flash fades to opaque while scaling to one, then
            // holds until 0.25 s. From 0.25 to 0.4 s it fades out and shrinks, and TurnFlashOff
            // then disables the renderer.
            m_FlashSequence = DOTween.Sequence();
            m_FlashSequence.Append(m_Flash.material.DOFade(1.0f, HIT_FLASH_FADE_DURATION));
            m_FlashSequence.Join(m_Flash.transform.DOScale(Vector3.one, HIT_FLASH_FADE_DURATION));
            m_FlashSequence.AppendInterval(HIT_FLASH_FADE_HOLD_DURATION);
            m_FlashSequence.Append(m_Flash.material.DOFade(0.0f, HIT_FLASH_FADE_DURATION));
            m_FlashSequence.Join(m_Flash.transform.DOScale(FLASH_HIT_START_SCALE, HIT_FLASH_FADE_DURATION));
            m_FlashSequence.OnComplete(TurnFlashOff);
            m_FlashSequence.Play();
        }

        //--------------------------------------------------
        // MARK:-  Misc
        //--------------------------------------------------
        private void SetSpriteToIdle()
        {
            // Guards the timer callback in case it fires before the thrower sprite is assigned.
            if (m_Carol != null)
            {
                m_Carol.SwitchSprite(CAROL_IDLE_KEY);
            }
        }

        private void TurnFlashOff()
        {
            m_Flash.enabled = false;
        }
    }
}
