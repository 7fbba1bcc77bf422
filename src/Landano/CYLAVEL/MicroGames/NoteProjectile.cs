/*
 * Drives a music-note projectile that sways sideways as it travels, flashes and wobbles in the
 * last part of its flight, and plays a punch-and-drop sequence when hit. Until its hit ratio is
 * reached it shows an "_Off" sprite variant. BaseInit prepares the override material and clears
 * per-flight state for each reuse. SwitchSprite remembers the requested key, and Move reuses that
 * key once to switch to the tappable sprite.
 */
using UnityEngine;
using DG.Tweening;

namespace Landano.CYLAVEL.MicroGames
{
    public class NoteProjectile : ProtectProjectile
    {
        private const string REPLACEMENT_SHADER = "CYLAVEL/OverrideColor";
        private const string MINIMUM_ALPHA_OVERRIDE_KEY = "_MinAlphaToOverride";
        private const string OVERRIDE_RATIO_KEY = "_Ratio";
        private const string NOTE_OFF_KEY_FORMAT = "{0}_Off";

        private const float FLASHING_RATIO_FROM = 0.7f;

        /// <summary>
        /// Also used as the rise height in the hit animation.
        /// </summary>
        private const float TRAJECTORY_AMPLITUDE = 50;
        private const float TRAJECTORY_MAGNITUDE = 10;

        private const float FLASHING_MAX_VALUE = 1;
        private const float FLASHIN_MAGNITUDE = 200;
        
        private const float MAX_WOBBLE = 20;


        private Shader m_OverrideShader;
        private Sequence m_HitSequence;
        private Material m_SpriteMaterial;

        private string m_EnabledSpriteID;

        private bool m_IsTappable;


        public NoteProjectile(BoxCollider2D collider, LandanoSprite sprite, Collider2D target) : base(collider, sprite, target)
        {

        }

        public override void SwitchSprite(string sprite)
        {
            // Stored so Move can request the same note type again once the projectile turns
            // tappable.
            m_EnabledSpriteID = sprite;

            var spriteToSwitchTo = sprite;

            m_Sprite.Refresh(true);

            // Before the hit ratio is reached, the suffixed variant is shown: with hit ratio 0.5
            // and ratio 0.2, "MusicNote01" becomes "MusicNote01_Off".
            if (m_HitFromRatio > m_Ratio)
            {
                spriteToSwitchTo = string.Format(NOTE_OFF_KEY_FORMAT, sprite);
            }

            base.SwitchSprite(spriteToSwitchTo);
        }

        protected override void BaseInit(float lifetime, float rotationOverTime, Vector2 minMaxSize, System.Action<ProtectProjectile> OnDone, float hitFromRatio = 1, bool removeOnHit = true, Ease easeType = Ease.Linear)
        {
            base.BaseInit(lifetime, rotationOverTime, minMaxSize, OnDone, hitFromRatio, removeOnHit, easeType);

            // The material is fetched once and kept, so later inits reuse it.
            if(m_SpriteMaterial == null)
            {
                m_SpriteMaterial = m_Sprite.MeshRenderer.material;
            }

            if (m_OverrideShader == null)
            {
                m_OverrideShader = Shader.Find(REPLACEMENT_SHADER);
            }

            // If the shader is not found, the material keeps its shader and no override values are
            // set.
            if (m_OverrideShader != null)
            {
                if(m_SpriteMaterial.shader != m_OverrideShader)
                {
                    m_SpriteMaterial.shader = m_OverrideShader;
                }

                m_SpriteMaterial.SetFloat(MINIMUM_ALPHA_OVERRIDE_KEY, 1);
                m_SpriteMaterial.SetFloat(OVERRIDE_RATIO_KEY, 0);
            }

            // Stops a hit sequence left over from an earlier use of this projectile so it cannot
            // keep moving the transform.
            if(m_HitSequence != null)
            {
                m_HitSequence.Kill();
                m_HitSequence = null;
            }

            // Cleared so Move switches to the tappable sprite again on this flight.
            m_IsTappable = false;
        }

        protected override void PlayHitAnimation()
        {
            if (m_HitSequence != null)
            {
                m_HitSequence.Kill();
                m_HitSequence = null;
            }

            m_SpriteMaterial.SetFloat(OVERRIDE_RATIO_KEY, 0.9f);

            // Both move targets are computed from the position at the moment of the hit, so the
            // final drop ends 500 units below where the note was hit, not below the raised point.
            m_HitSequence = DOTween.Sequence();

            m_HitSequence.Append(m_Collider.transform.DOPunchRotation(Vector3.forward * MAX_WOBBLE, 0.5f, vibrato: 10));

            m_HitSequence.Join(m_Collider.transform.DOMoveY(m_Collider.transform.position.y + TRAJECTORY_AMPLITUDE, 0.3f)).SetDelay(0.15f);

            m_HitSequence.AppendInterval(0.45f);

            m_HitSequence.Append(m_Collider.transform.DOMoveY(m_Collider.transform.position.y - 500, 0.5f));

            m_HitSequence.Play();
        }

        protected override void Move(float ratio)
        {
            base.Move(ratio);

            // Runs once per flight: m_IsTappable blocks repeats until BaseInit clears it.
            if(!m_Timer.IsDone && ratio >= m_HitFromRatio && !m_IsTappable)
            {
                m_IsTappable = true;
                SwitchSprite(m_EnabledSpriteID);
            }

            var newPosition = m_Collider.transform.position;

            // The sideways offset is added after the base movement; over ratio 0 to 1 the sine
            // argument runs from 0 to 10 radians, about 1.6 swings of up to 50 units.
            newPosition.x += TRAJECTORY_AMPLITUDE * Mathf.Sin(ratio * TRAJECTORY_MAGNITUDE);

            m_Collider.transform.position = newPosition;

            if(!m_Timer.IsDone && ratio >= FLASHING_RATIO_FROM)
            {
                // Maps the sine to 0..1; at ratio 0.7 the argument is 0, giving 0.5, and the
                // factor 200 makes it oscillate quickly.
                var flashingValue = (FLASHING_MAX_VALUE * Mathf.Sin((ratio - FLASHING_RATIO_FROM) * FLASHIN_MAGNITUDE) / 2 + 0.5f);

                m_Sprite.MeshRenderer.material.SetFloat(OVERRIDE_RATIO_KEY, flashingValue);

                // Turns the 0..1 flash value into a tilt of -20 to 20 degrees, which is 0 when
                // flashing starts.
                m_Collider.transform.eulerAngles = Vector3.forward * (flashingValue * 2 - 1) * MAX_WOBBLE;
            }
        }
    }
}
