/*
 * Shows an off-screen call-to-action marker that points toward a target transform once the target
 * is far enough to the side of this object. While active, Update copies the target's position and
 * decides visibility from the horizontal gap. It switches the pulse hints only when visibility
 * changes, then picks the left or right anchor by the sign of the gap. SetActive and TV toggles
 * gate this loop: turning off hides the marker at once, and turning on re-runs the checks right
 * away.
 */
using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
    public class CallForActionUI : MonoBehaviour
    {
        private const float HINT_WIDTH = 150.0f;
        private const float HINT_VISIBILITY_THRESHOLD = 150.0f;

        [SerializeField]
        private Transform m_TargetTransform;
        [SerializeField]
        private Transform m_LeftAnchor;
        [SerializeField]
        private Transform m_RightAnchor;
        [SerializeField]
        private Transform m_CallForActionParent;
        [SerializeField]
        private PulseHint[] m_PulseHints;
        [SerializeField]
        private MainMenuTVController m_TVController;

        private Vector2 m_UIPositionOfTarget;
        /// <summary>
        /// Result of the previous visibility check, so the pulse hints are turned on or off only on
        /// a change and not every frame.
        /// </summary>
        private bool m_HintWasActive;
        private Camera m_GUICamera;

        public System.Action OnButtonFired { get; set; }

        private bool m_IsActive = true;

        private void Awake()
        {
            m_HintWasActive = false;
            m_CallForActionParent.gameObject.SetActive(false);

            if(m_TVController != null)
            {
                m_TVController.m_OnTvToggled += OnTVToggled;
            }

            foreach (PulseHint i_PulseHint in m_PulseHints)
            {
                i_PulseHint.TurnOff();
            }

            // Cached for ChangeCallForActionVisibility, which reads its orthographic size and
            // aspect on every check.
            m_GUICamera = CameraManager.Instance.GUICamera;
        }

        private void Update()
        {
            // The z component is dropped here, so only the x and y world offsets matter to the
            // checks below.
            m_UIPositionOfTarget = m_TargetTransform.position;

            if (m_IsActive)
            {
                ChangeCallForActionVisibility();
                UpdateCallForActionVisual();
            }
        }

        public void SetActive(bool active)
        {
            m_IsActive = active;

            if(!m_IsActive)
            {
                m_CallForActionParent.gameObject.SetActive(false);
            }
            else
            {
                // Refreshes the target position before checking, so the marker is correct in the
                // same frame it is re-enabled.
                m_UIPositionOfTarget = m_TargetTransform.position;
                ChangeCallForActionVisibility();
                UpdateCallForActionVisual();
            }
        }

        private void ChangeCallForActionVisibility()
        {
            Vector2 distanceToHintCollection = m_UIPositionOfTarget - (Vector2)transform.position;
            // orthographicSize times aspect is half the visible width of the GUI camera in world
            // units.
            float guiWidth = m_GUICamera.orthographicSize * m_GUICamera.aspect;
            // The two constants cancel, so the test is just the gap against the half-width: with
            // size 5 and aspect 1.6 the limit is 8, and a target 9 units away shows the marker.
            bool displayHint = Mathf.Abs(distanceToHintCollection.x) >= guiWidth + HINT_WIDTH - HINT_VISIBILITY_THRESHOLD;

            m_CallForActionParent.gameObject.SetActive(displayHint);
            if (displayHint != m_HintWasActive)
            {
                foreach(PulseHint i_Hint in m_PulseHints)
                {
                    if(displayHint)
                    {
                        i_Hint.TurnOn(true);
                    }
                    else
                    {
                        i_Hint.TurnOff();
                    }
                }
            }

            m_HintWasActive = displayHint;
        }

        private void UpdateCallForActionVisual()
        {
            if (m_CallForActionParent.gameObject.activeSelf == true)
            {
                Vector2 distanceToInactiveCollection = m_UIPositionOfTarget - (Vector2)transform.position;
                // A positive gap means the target lies to the right; a gap of exactly zero falls
                // to the left anchor.
                m_RightAnchor.gameObject.SetActive(distanceToInactiveCollection.x > 0.0f);
                m_LeftAnchor.gameObject.SetActive(distanceToInactiveCollection.x <= 0.0f);
            }
        }

        private void ButtonFired()
        {
            if (OnButtonFired != null)
            {
                OnButtonFired();
            }
        }

        private void OnTVToggled(bool isOn)
        {
            // Both branches need m_IsActive, so a toggle received while inactive changes nothing.
            if(m_IsActive && !isOn)
            {
                SetActive(false);
            }
            else if (m_IsActive && isOn)
            {
                SetActive(true);
            }
        }
    }
}
