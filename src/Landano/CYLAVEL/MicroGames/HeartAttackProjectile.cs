/*
 * Heart projectile that points along its path and keeps its trail width in step with the sprite's
 * scale. BaseInit finds a TrailRenderer among the children and records its width. Move multiplies
 * that width by m_Scale. Reset restores the width and hides the trail. Activate moves the
 * projectile to its start point before clearing and showing the trail.
 */
using System;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class HeartAttackProjectile : ProtectProjectile
    {
        //--------------------------------------------------
        // MARK:-  Variables
        //--------------------------------------------------
        private TrailRenderer m_Trail;
        /// <summary>
        /// Null until BaseInit finds a trail. Reset clears it, so the next BaseInit records the
        /// restored width.
        /// </summary>
        private float? m_MaxWidth = null;

        //--------------------------------------------------
        // MARK:-  Constructor
        //--------------------------------------------------
        public HeartAttackProjectile(BoxCollider2D collider, LandanoSprite sprite, Collider2D target) : base(collider, sprite, target)
        {
        }

        //--------------------------------------------------
        // MARK:-  ProtectProjectile
        //--------------------------------------------------
        public override void Activate()
        {
            base.Activate();
            // Placing the projectile at ratio 0 before clearing and enabling the trail stops a
            // streak being drawn from its previous position.
            Move(0.0f);

            if (m_Trail != null)
            {
                m_Trail.Clear();
                m_Trail.enabled = true;
            }
        }

        protected override void BaseInit(float lifetime, float rotationOverTime, Vector2 minMaxSize, Action<ProtectProjectile> OnDone, float hitFromRatio = 1.0f, bool removeOnHit = true, DG.Tweening.Ease easeType = DG.Tweening.Ease.Linear)
        {
            base.BaseInit(lifetime, rotationOverTime, minMaxSize, OnDone, hitFromRatio, removeOnHit, easeType);

            m_Trail = Transform.GetComponentInChildren<TrailRenderer>();
            if (m_Trail != null)
            {
                m_MaxWidth = m_Trail.widthMultiplier;
            }

            // Z rotation is the signed angle from the start position vector to the end position
            // vector, plus 180 degrees.
            Transform.localEulerAngles = new Vector3(0.0f, 0.0f, Vector2.SignedAngle(m_StartPosition, m_EndPosition) + 180.0f);
        }

        protected override void Move(float ratio)
        {
            base.Move(ratio);

            if (m_Trail != null && m_MaxWidth != null)
            {
                // For example, a recorded width of 0.4 at scale 0.5 gives 0.2.
                m_Trail.widthMultiplier = m_MaxWidth.Value * m_Scale;
            }
        }

        protected override void Reset()
        {
            base.Reset();

            if ( m_Trail != null)
            {
                if (m_MaxWidth != null)
                {
                    // The width is restored before m_MaxWidth is cleared, so the next BaseInit
                    // records the original width rather than a scaled one.
                    m_Trail.widthMultiplier = m_MaxWidth.Value;
                }
                m_MaxWidth = null;

                m_Trail.Clear();
                m_Trail.enabled = false;
            }
        }
    }
}
