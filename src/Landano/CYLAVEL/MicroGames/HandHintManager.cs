/*
 * Picks and runs one hand hint behaviour for the animator set in the inspector, and keeps a record
 * of which hint IDs have been passed. Initialize must be called first: it records the type,
 * creates the matching HandHintAnimation and initializes it with the animator and the start and
 * end positions. EnableAndStartHint then activates the animator's object and plays the hint.
 * PlayHint, PlayUpHint and GetHintDuration forward to the behaviour and do nothing, or return 0,
 * until a behaviour exists. The passed-hint record is static, so every manager shares it and it is
 * kept beyond any one instance.
 */
using System.Collections.Generic;
using TelraTia.LandanoAnimations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class HandHintManager : MonoBehaviour
    {
        // -----------------------------------------------------------------------------------
        // The ID of the hint to trigger once seen
        private static Dictionary<string, bool> m_HasPassedHintForID = new Dictionary<string, bool>();

        // -----------------------------------------------------------------------------------
        private const float DRAG_SPEED = 1; //seconds

        #region INSPECTOR

        // -----------------------------------------------------------------------------------
        [SerializeField]
        private LandanoAnimator m_LandanoAnimator;

        #endregion INSPECTOR

        private Transform m_AnimatedTransform;

        /// <summary>
        /// Starts as NONE, which SetUpDirector treats as an invalid type.
        /// </summary>
        private eHandHintType m_Type = eHandHintType.NONE;
        private HandHintAnimation m_HandHintBehavior;
        // -----------------------------------------------------------------------------------
        // Lesson Pack enables the gameobject and starts the hint
        public void EnableAndStartHint()
        {
            // The object is activated before Play, so the behaviour starts its clip on an active
            // object.
            m_LandanoAnimator.gameObject.SetActive(true);
            Play();
        }

        // -----------------------------------------------------------------------------------
        public void DisableAndStopHint()
        {
            // Stopping first ends any running clip before the object is hidden.
            m_LandanoAnimator.Stop();
            m_LandanoAnimator.gameObject.SetActive(false);
        }

        // -----------------------------------------------------------------------------------
        public void SucceedHint(string ID)
        {
            // Indexer assignment adds the ID if it is absent and overwrites it otherwise, so
            // calling this again for the same ID just keeps true.
            m_HasPassedHintForID[ID] = true;
        }

        // -----------------------------------------------------------------------------------
        public static bool HasPassedHintForID(string ID)
        {
            if (!m_HasPassedHintForID.ContainsKey(ID))
            {
                // Records an unknown ID as not passed, so the lookup below always finds a key.
                m_HasPassedHintForID.Add(ID, false);
            }

            return m_HasPassedHintForID[ID];
        }

        // -----------------------------------------------------------------------------------
        // HAND HINT BEHAVIOUR ----------

        // -----------------------------------------------------------------------------------
        public void PlayHint()
        {
            if (m_HandHintBehavior != null)
            {
                m_HandHintBehavior.Play();
            }
        }
        // -----------------------------------------------------------------------------------
        public void PlayUpHint()
        {
            if (m_HandHintBehavior != null)
            {
                m_HandHintBehavior.PlayUp();
            }
        }

        // -----------------------------------------------------------------------------------
        public float GetHintDuration()
        {
            if (m_HandHintBehavior != null)
            {
                return m_HandHintBehavior.GetDuration();
            }
            // With no behaviour created yet, the hint reports a length of zero.
            return 0;
        }
        // -----------------------------------------------------------------------------------
        public void Initialize(eHandHintType type, Vector3 startPos, Vector3 endPos)
        {
            m_Type = type;
            SetUpDirector(startPos, endPos);
        }
        // -----------------------------------------------------------------------------------
        private void SetUpDirector(Vector3 startPos, Vector3 endPos)
        {
            // Each valid type gets a new behaviour instance, which replaces any behaviour from an
            // earlier Initialize.
            switch (m_Type)
            {
                case eHandHintType.DRAG:
                    m_HandHintBehavior = new DragHandHint();
                    break;
                case eHandHintType.FAST:
                    m_HandHintBehavior = new FastTapHandHint();
                    break;
                case eHandHintType.SLOW:
                    m_HandHintBehavior = new SlowTapHandHint();
                    break;
                case eHandHintType.CONTROL_TAP:
                    m_HandHintBehavior = new ControlledTapHandHint();
                    break;
                default:
                    // For NONE or any unlisted type, no new behaviour is created and the
                    // animator's object is hidden.
                    DCDebudge.LogError("Hand Hint Setup Called with no valid type. Please Assign a valid type in Initialize");
                    m_LandanoAnimator.gameObject.SetActive(false);
                    break;
            }

            // Guards the case where no behaviour exists, which happens when the first Initialize
            // gets an invalid type.
            if (m_HandHintBehavior != null)
            {
                m_HandHintBehavior.Initialize(m_LandanoAnimator, startPos, endPos);
            }
        }

        // -----------------------------------------------------------------------------------
        private void Play()
        {
            // Called by EnableAndStartHint once the animator's object is active.
            if (m_HandHintBehavior != null)
            {
                m_HandHintBehavior.Play();
            }

        }

        // TYPES ---------------------------------------------------
        public enum eHandHintType
        {
            /// <summary>
            /// NONE is the unset default and makes SetUpDirector log an error.
            /// </summary>
            NONE,
            SLOW,
            FAST,
            DRAG,
            CONTROL_TAP,
        }
    }
}
