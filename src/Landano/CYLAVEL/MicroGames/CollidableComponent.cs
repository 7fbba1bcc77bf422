/*
 * Passes Unity's 2D collision and trigger messages on to public delegate fields, so other code can
 * react to this object's physics contacts without writing its own MonoBehaviour. Each of the six
 * message methods calls its matching delegate when one is set and does nothing otherwise.
 */
using System;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class CollidableComponent : MonoBehaviour
    {
        /// <summary>
        /// These are plain public fields. Assigning with = replaces any earlier handler, += chains
        /// handlers, and null silences the event.
        /// </summary>
        public Action<Collision2D> m_OnCollisionEnter2D;
        public Action<Collision2D> m_OnCollisionStay2D;
        public Action<Collision2D> m_OnCollisionExit2D;

        /// <summary>
        /// Trigger handlers receive the other Collider2D rather than a Collision2D, because Unity's
        /// trigger messages carry no contact data.
        /// </summary>
        public Action<Collider2D> m_OnTriggerEnter2D;
        public Action<Collider2D> m_OnTriggerStay2D;
        public Action<Collider2D> m_OnTriggerExit2D;

        /// <summary>
        /// Unity finds these methods by name. The null check turns an unsubscribed event into a
        /// no-op.
        /// </summary>
        protected void OnCollisionEnter2D(Collision2D collision)
        {
            if (m_OnCollisionEnter2D != null)
            {
                m_OnCollisionEnter2D(collision);
            }            
        }

        protected void OnCollisionStay2D(Collision2D collision)
        {
            if (m_OnCollisionStay2D != null)
            {
                m_OnCollisionStay2D(collision);
            }
        }

        protected void OnCollisionExit2D(Collision2D collision)
        {
            if (m_OnCollisionExit2D != null)
            {
                m_OnCollisionExit2D(collision);
            }
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            if (m_OnTriggerEnter2D != null)
            {
                m_OnTriggerEnter2D(other);
            }
        }

        protected void OnTriggerStay2D(Collider2D other)
        {
            if (m_OnTriggerStay2D != null)
            {
                m_OnTriggerStay2D(other);
            }
        }

        protected void OnTriggerExit2D(Collider2D other)
        {
            if (m_OnTriggerExit2D != null)
            {
                m_OnTriggerExit2D(other);
            }
        }

    }
}
