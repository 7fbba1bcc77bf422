/*
 * Tweens a child BUIScrollRect vertically when one of its buttons is selected while off screen, so
 * that the button comes into view. Awake finds the scroll rect and subscribes to Selected on every
 * IBUIButton below this object, inactive ones included, and OnDestroy removes those handlers.
 * OnElementSelected checks screen visibility, ScrollToPosition turns the button's height into a
 * normalized target, and iTween then calls OnScrollUpdate by name each frame with the interpolated
 * value.
 */
using TelraTia.BelnoTra.Interpolation;
using TelraTia.BelnoTra.Utilities;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
	public class BUIAutoScroller : MonoBehaviour
	{
        #region Private Variables

        /// <summary>
        /// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 0 is
        /// bottom-left.
        /// </summary>
        private const int BOTTOM_LEFT_CORNER_INDEX = 0;
        /// <summary>
        /// Only this share of the content height is used as the divisor when mapping a world y to a
        /// normalized position.
        /// </summary>
        private const float SCROLLER_HEIGHT_SCALER = 0.75f;

        private BUIScrollRect m_Scroller;
        private RectTransform m_ScrollerRect;
        private IBUIButton[] m_SelectableElements;
        /// <summary>
        /// This buffer is reused on every scroll so that GetWorldCorners does not allocate.
        /// </summary>
        private Vector3[] m_ScrollerWorldCorners = new Vector3[4];

        #endregion
        
        #region Inspector Variables

        [SerializeField] private eEaseTypes m_EaseType = eEaseTypes.EaseOutQuad;
        [SerializeField] private float m_AnimationDuration = 0.5f;
        /// <summary>
        /// This is passed negated as the edge buffer to IsPointOnScreen.
        /// </summary>
        [SerializeField] private float m_EdgePadding = 100f;

        #endregion


        #region Unity Methods

        private void Awake()
        {
            m_Scroller = GetComponentInChildren<BUIScrollRect>();
            if (m_Scroller != null)
            {
                m_ScrollerRect = m_Scroller.GetComponent<RectTransform>();
            }

            // Listen to all buttons used for selection.
            m_SelectableElements = GetComponentsInChildren<IBUIButton>(true);
            if (m_SelectableElements != null)
            {
                for (var i = 0; i < m_SelectableElements.Length; ++i)
                {
                    if (m_SelectableElements[i] != null)
                    {
                        // Removal in OnDestroy works with a new delegate because delegates that
                        // share a target and a method compare equal.
                        m_SelectableElements[i].Selected += new System.Action<IBUIButton>(OnElementSelected);
                    }
                }
            }
        }

        private void OnDestroy()
        {
            if (m_SelectableElements != null)
            {
                for (var i = 0; i < m_SelectableElements.Length; ++i)
                {
                    if (m_SelectableElements[i] != null)
                    {
                        m_SelectableElements[i].Selected -= new System.Action<IBUIButton>(OnElementSelected);
                    }
                }
            }
        }
        #endregion


        #region Event Methods

        private void OnElementSelected(IBUIButton button)
        {
            // Selected buttons that are not MonoBehaviours are ignored, since a transform is
            // needed to locate them.
            var element = button as MonoBehaviour;
            // Don't scroll to a selected element that is already on screen.
            if (element != null && !IsPositionOnScreen(element.transform.position, -m_EdgePadding))
            {
                ScrollToPosition(element.transform);
            }
        }

        #endregion

        #region Private Methods

        private void ScrollToPosition(Transform target)
        {
            if (m_Scroller != null && m_ScrollerRect != null)
            {
                // The cast maps by numeric value, so the members of eEaseTypes must line up with
                // those of iTween.EaseType.
                var easeType = (iTween.EaseType)m_EaseType;
                // Only the method's name is used: iTween calls it by name on onupdatetarget, so
                // the name stays in step if the method is renamed.
                var updateHandler = new System.Action<float>(OnScrollUpdate);
                var fromRatio = m_Scroller.verticalNormalizedPosition;
                var toRatio = GetVerticalNormalizedPosition(target);

                var hash = new Hashtable()
                {
                    { "from", fromRatio },
                    { "to", toRatio },
                    { "easetype", easeType },
                    { "time", m_AnimationDuration },
                    { "onupdate", updateHandler.Method.Name },
                    { "onupdatetarget", gameObject }
                };

                // Stop any exiting scroll animations and begin the new one.
                iTween.Stop(gameObject);
                iTween.ValueTo(gameObject, hash);
            }
        }

        private float GetVerticalNormalizedPosition(Transform target)
        {
            var verticalNormalizedPosition = 0f;
            if (m_Scroller != null)
            {
                // Get the bottom left corner height in world coordinates.
                m_Scroller.content.GetWorldCorners(m_ScrollerWorldCorners);
                if (m_ScrollerWorldCorners != null)
                {
                    var scrollerBottomLeftCornerHeight = m_ScrollerWorldCorners[BOTTOM_LEFT_CORNER_INDEX].y;
                    // Example: if the content's bottom is at y 0, the target is at y 300 and the
                    // content height is 800, the result is 300 / (800 × 0.75) = 0.5.
                    verticalNormalizedPosition = (target.transform.position.y - scrollerBottomLeftCornerHeight) / (m_Scroller.content.rect.height * SCROLLER_HEIGHT_SCALER);
                }
            }

            // Clamping pins targets below the content bottom to 0, and targets above 75% of its
            // height to 1. With no scroller the result is 0.
            return Mathf.Clamp01(verticalNormalizedPosition);
        }

        private void OnScrollUpdate(float ratio)
        {
            if (m_Scroller != null)
            {
                m_Scroller.verticalNormalizedPosition = ratio;
            }
        }

        /// <summary>
        /// Thin wrapper over ScreenUtility; a negative edge buffer is what OnElementSelected
        /// passes.
        /// </summary>
        private static bool IsPositionOnScreen(Vector3 position, float edgeBuffer)
        {
            return ScreenUtility.IsPointOnScreen(position, edgeBuffer);
        }

        #endregion
    }

}
