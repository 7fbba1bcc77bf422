/*
 * Moves this object's transform around a fixed point while m_ShakeEnabled is true, and puts it
 * back at that point once the flag turns false. LateUpdate compares the flag with
 * m_ShakeWasEnabled from the previous frame. On the frame the flag turns on, it records the
 * starting position. On each frame after that, ShakeUpdate advances two phase timers and
 * SetShakePosition turns them into a cosine x offset and a sine y offset. The result is written to
 * local or world position according to m_UseLocalPosition.
 */
using UnityEngine;

namespace Landano.Timeline.AnimationHelpers
{
    public class TimelineShake : MonoBehaviour
    {
        [SerializeField] private bool m_ShakeEnabled = default;
        [SerializeField] private bool m_UseLocalPosition = true;
        [SerializeField] private bool m_UseTimeScale = true;

        [Header("Horizontal Variables")]
        [SerializeField] private float m_HorizontalShakeDistance = 2f;
        [SerializeField] private float m_HorizontalShakeMultiplier = 15f;

        [Header("Vertical Variables")]
        [SerializeField] private float m_VerticalShakeDistance = 2f;
        [SerializeField] private float m_VerticalShakeMultiplier = 15f;

        private Vector3 m_InitialPosition;
        private Vector3 m_CurrentPosition;
        private bool m_ShakeWasEnabled;
        private float m_HorizontalShakeTimer = 0f;
        private float m_VerticalShakeTimer = 0f;

        #region Unity Methods

        private void LateUpdate()
        {
            // The start point is captured only on the off-to-on edge, so any movement of the
            // transform while shaking is overwritten by offsets around that point.
            if (!m_ShakeWasEnabled && m_ShakeEnabled)
            {
                m_InitialPosition = m_UseLocalPosition ? transform.localPosition : transform.position;
            }

            if (m_ShakeEnabled)
            {
                ShakeUpdate();
            }
            else
            {
                // Resetting the timers means the next shake starts at phase zero: x is offset by
                // the full horizontal distance (cos 0 = 1) and y is not offset. The recomputed
                // position is not written to the transform in this branch.
                m_HorizontalShakeTimer = 0f;
                m_VerticalShakeTimer = 0f;
                SetShakePosition();

                // The position is restored only on the on-to-off edge, so the transform is free to
                // move while shaking stays off.
                if (m_ShakeWasEnabled)
                {
                    if (m_UseLocalPosition)
                    {
                        transform.localPosition = m_InitialPosition;
                    }
                    else
                    {
                        transform.position = m_InitialPosition;
                    }
                }
            }

            m_ShakeWasEnabled = m_ShakeEnabled;
        }

        #endregion

        #region Private Methods

        private void ShakeUpdate()
        {
            var delta = m_UseTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
            // Each timer is a phase in radians. With multiplier 15 and a 0.016 s frame, it
            // advances 0.24 radians, so one full cycle takes about 26 frames.
            m_HorizontalShakeTimer += delta * m_HorizontalShakeMultiplier % (Mathf.PI * 2f);
            m_VerticalShakeTimer += delta * m_VerticalShakeMultiplier % (Mathf.PI * 2f);

            SetShakePosition();

            if (m_UseLocalPosition)
            {
                transform.localPosition = m_CurrentPosition;
            }
            else
            {
                transform.position = m_CurrentPosition;
            }
        }

        private void SetShakePosition()
        {
            // With distance 2, the x offset swings between -2 and +2, and z stays at the start
            // value.
            m_CurrentPosition.x = m_InitialPosition.x + Mathf.Cos(m_HorizontalShakeTimer) * m_HorizontalShakeDistance;
            m_CurrentPosition.y = m_InitialPosition.y + Mathf.Sin(m_VerticalShakeTimer) * m_VerticalShakeDistance;
            m_CurrentPosition.z = m_InitialPosition.z;
        }

        #endregion
    }
}
