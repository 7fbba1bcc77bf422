/*
 * Makes the main camera follow a character vertically within height bounds. AssignVisual saves the
 * camera's position, orthographic size and clear flags, applies fixed values, and picks up the
 * Character transform. Clear restores the saved values and stops following. While IsFollowing is
 * true, Update eases the camera toward the character's height plus an offset. That height is
 * clamped to the bounds from AssignBounds, so the bounds must be assigned before any movement.
 */
using UnityEngine;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.MicroGames
{
    public class StepsUpCameraController : MicroGameControllerBase
    {
        private const float CAMERA_ORTHOGRAPHIC_SIZE = 500;
        private const float CAMERA_VERTICAL_OFFSET = 300;

        private Transform m_CameraTransform;
        private Transform m_FollowTransform;
        private MinMaxFloat m_MinMaxHeight;

        private bool m_IsFollowing;
        private float m_LerpSpeed = 6.0f;

        /// <summary>
        /// Nullable so Clear can tell whether these values were ever captured and restore only
        /// those.
        /// </summary>
        private float? m_CameraInitialOrthographicSize;
        private Vector3? m_CameraInitialPosition;
        private CameraClearFlags? m_InitialCameraClearFlags;
        private float m_VerticalOffset;

        public bool IsFollowing { get { return m_IsFollowing; } set { m_IsFollowing = value; } }

        /// <summary>
        /// Camera height as a fraction of the upper bound: y 250 with Max 500 gives 0.5. Returns 0
        /// when no camera is held.
        /// </summary>
        public float Ratio
        {
            get
            {
                return m_CameraTransform ? m_CameraTransform.transform.position.y / m_MinMaxHeight.Max : 0;
            }
        }

        /// <summary>
        /// The vertical gap is divided by the lerp speed and then by 1000. A 600-unit gap at speed
        /// 6 gives 0.1, and the result is 0 when either transform is missing.
        /// </summary>
        public float TimeLeftToReachTarget
        {
            get
            {
                var result = 0.0f;
                if (m_CameraTransform == null || m_FollowTransform == null)
                    return result;
                return Mathf.Abs(m_CameraTransform.transform.position.y - m_FollowTransform.position.y) / m_LerpSpeed / 1000;
            }
        }

        void Update()
        {
            if (m_IsFollowing && m_CameraTransform != null && m_FollowTransform != null)
            {
                // The offset aims the camera 300 units above the character.
                GoToPosition(m_FollowTransform.transform.position.y + m_VerticalOffset, true);
            }
        }

        public void AssignBounds(MinMaxFloat minMaxHeight)
        {
            m_MinMaxHeight = minMaxHeight;
        }

        public void SetLerpSpeed(float lerpSpeed)
        {
            m_LerpSpeed = lerpSpeed;
        }

        public override void AssignVisual(AssetVisual visual)
        {
            base.AssignVisual(visual);

            m_CameraTransform = CameraManager.Instance.MainCamera.transform;
            m_VerticalOffset = CAMERA_VERTICAL_OFFSET;
            // Captured before the overrides below so that Clear can put them back.
            m_CameraInitialPosition = m_CameraTransform.position;
            m_CameraInitialOrthographicSize = CameraManager.Instance.MainCamera.orthographicSize;
            m_InitialCameraClearFlags = CameraManager.Instance.MainCamera.clearFlags;
            CameraManager.Instance.MainCamera.clearFlags = CameraClearFlags.Depth;
            CameraManager.Instance.MainCamera.orthographicSize = CAMERA_ORTHOGRAPHIC_SIZE;
            m_FollowTransform = visual.GetAsset<Transform>("Character");
        }

        public override void Clear()
        {
            base.Clear();

            // If AssignVisual never ran, the position is not restored. The IsInstanceNull check
            // lets Clear run even after the camera manager is gone.
            if (m_CameraTransform != null && m_CameraInitialPosition != null)
            {
                m_CameraTransform.position = m_CameraInitialPosition.Value;
            }
            if (!CameraManager.IsInstanceNull)
            {
                if (m_CameraInitialOrthographicSize != null)
                {
                    CameraManager.Instance.MainCamera.orthographicSize = m_CameraInitialOrthographicSize.Value;
                }
                if (m_InitialCameraClearFlags != null)
                {
                    CameraManager.Instance.MainCamera.clearFlags = m_InitialCameraClearFlags.Value;
                }
            }

            m_FollowTransform = null;
            m_CameraTransform = null;
            IsFollowing = false;
        }

        public void ForcePosition(float yPosition)
        {
            GoToPosition(yPosition, false);
        }

        /// <summary>
        /// Only y changes, because the lerp's x and z endpoints are equal. With lerp, each frame
        /// covers deltaTime times speed of the remaining gap; at 60 fps and speed 6, that is 0.1 of
        /// the gap. Clamping after the lerp keeps both paths inside the bounds.
        /// </summary>
        private void GoToPosition(float yPosition, bool isLerped)
        {
            var position = m_CameraTransform.position;
            position.y = yPosition;
            if (isLerped)
            {
                position = Vector3.Lerp(m_CameraTransform.position, position, Time.deltaTime * m_LerpSpeed);
            }
            position.y = Mathf.Clamp(position.y, m_MinMaxHeight.Min, m_MinMaxHeight.Max);
            m_CameraTransform.position = position;
        }
    }
}
