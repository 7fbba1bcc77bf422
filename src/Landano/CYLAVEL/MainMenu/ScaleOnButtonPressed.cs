using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
    // This class drives the UI being pressed in the main menu, this is independent of the logic layer
    // For this reason we've decided to not include the animator for this, and have direct control over the scaling and position
    public class ScaleOnButtonPressed : MonoBehaviour
    {
        /// <summary>
        /// m_ControllingButton must be assigned before Awake, because AssignButton subscribes to
        /// its events without a null check.
        /// </summary>
        [SerializeField]
        protected UIButton m_ControllingButton;
        [SerializeField]
        protected Vector3 m_PressedScale;
        [SerializeField]
        protected Vector3 m_PressedOffset;

        protected Vector3 m_UnpressedScale;
        protected Vector3 m_UnpressedPosition;

        /// <summary>
        /// The setter unsubscribes from the old button before switching, so it needs both the old
        /// and the new button to be non-null.
        /// </summary>
        public UIButton ControllingButton {
            get
            {
                return m_ControllingButton;
            }
            set
            {
                UnassignButton();
                m_ControllingButton = value;
                AssignButton();
            }
        }

        private void Awake()
        {
            // Store the default scale and position before we make any adjustments
            // This is not prepared for having the transform change dynamically at all
            m_UnpressedScale = transform.localScale;
            // The pressed pose is computed from this captured rest pose. If the transform is moved
            // later, a release snaps it back to where it was at Awake.
            m_UnpressedPosition = transform.localPosition;

            AssignButton();
        }

        private void OnDestroy()
        {
            if (m_ControllingButton != null)
            {
                UnassignButton();
            }
        }

        private void OnButtonPressed()
        {
            transform.localScale = m_PressedScale;
            // The offset is added to the rest position, so repeated presses never add up.
            transform.localPosition = m_UnpressedPosition + m_PressedOffset;
        }

        private void OnButonReleased()
        {
            transform.localScale = m_UnpressedScale;
            transform.localPosition = m_UnpressedPosition;
        }

        private void AssignButton()
        {
            m_ControllingButton.ButtonDownResponse += OnButtonPressed;
            m_ControllingButton.ButtonUpResponse += OnButonReleased;
            // Firing also restores the rest pose, so the picture is not left shrunk when a press
            // ends through a fire instead of an up event.
            m_ControllingButton.ButtonFiredResponse += OnButonReleased;
        }
        private void UnassignButton()
        {
            m_ControllingButton.ButtonDownResponse -= OnButtonPressed;
            m_ControllingButton.ButtonUpResponse -= OnButonReleased;
            m_ControllingButton.ButtonFiredResponse -= OnButonReleased;
        }
    }
}
