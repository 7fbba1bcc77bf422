/*
 * Drives the main scene camera for this game vertically only. On AssignVisual it records the
 * camera's position, orthographic size and clear flags, then changes them. Clear puts those values
 * back. While IsFollowing is set, Update eases the camera's y toward either a follow transform or,
 * once UseStartTransform is set, a start transform. ForcePosition snaps y without easing.
 */
namespace Landano.CYLAVEL.MicroGames
{
    using Landano.CYLAVEL.Common;
    using UnityEngine;

    public class CatchTheArtCameraController : MicroGameControllerBase
    {
        private const float LERP_SPEED = 6f;
        private const float CAMERA_IPHONE_ORTHOGRAPHIC_SIZE = 400f;
        private const float CAMERA_ORTHOGRAPHIC_SIZE = 500f;
        private const float CAMERA_MIN_SIZE = 0.75f;
        private const float CAMERA_MAX_SIZE = 2.2f;

        public bool IsFollowing { get; set; }

        public bool UseStartTransform { get; set; }

        /// <summary>
        /// Returns the camera's raw world y, or 0 with no camera assigned; the caller in this
        /// document feeds it to a background.
        /// </summary>
        public float Ratio
        {
            get
            {
                if (m_CameraTransform != null)
                {
                    return m_CameraTransform.transform.position.y;
                }
                return 0.0f;
            }
        }

        public float TimeLeftToReachTarget
        {
            get
            {
                if (m_CameraTransform == null || m_FollowTransform == null)
                {
                    return 0.0f;
                }
                // Vertical gap to the follow target divided by LERP_SPEED and by 1000.
                return Mathf.Abs(m_CameraTransform.transform.position.y - m_FollowTransform.position.y) / LERP_SPEED / 1000;
            }
        }

        [SerializeField]
        private Transform m_FollowTransform;

        [SerializeField]
        private Transform m_StartTransform;

        private Transform m_CameraTransform;
        private float? m_CameraInitialOrthographicSize;
        private Vector3? m_CameraInitialPosition;
        private CameraClearFlags? m_InitialCameraClearFlags;

        /// <summary>
        /// UseStartTransform takes priority over following, but both paths only run while the
        /// camera and m_FollowTransform are both set.
        /// </summary>
        private void Update()
        {
            if (IsFollowing)
            {
                if (m_CameraTransform != null && m_FollowTransform != null)
                {
                    if (UseStartTransform)
                    {
                        GoToPosition(m_StartTransform.transform.position.y, true);
                        return;
                    }
                    GoToPosition(m_FollowTransform.transform.position.y, true);
                }
            }
        }

        public override void AssignVisual(AssetVisual visual)
        {
            base.AssignVisual(visual);

            m_CameraTransform = CameraManager.Instance.MainCamera.transform;
            // The initial values are captured before anything is changed so Clear can restore the
            // camera exactly; they are overwritten on the next AssignVisual.
            m_CameraInitialPosition = m_CameraTransform.position;
            m_CameraInitialOrthographicSize = CameraManager.Instance.MainCamera.orthographicSize;
            m_InitialCameraClearFlags = CameraManager.Instance.MainCamera.clearFlags;

            CameraManager.Instance.MainCamera.clearFlags = CameraClearFlags.Depth;
            // The ScreenRatio is mapped onto 0..1 between 0.75 and 2.2. It then lerps the size
            // from 500 down to 400, and Mathf.Lerp clamps outside that band. Example: ratio 1.475
            // gives t = 0.725 / 1.45 = 0.5, so size 450; ratio 3 gives 400.
            CameraManager.Instance.MainCamera.orthographicSize = Mathf.Lerp(CAMERA_ORTHOGRAPHIC_SIZE, CAMERA_IPHONE_ORTHOGRAPHIC_SIZE, (HardwareManager.Instance.ScreenRatio - CAMERA_MIN_SIZE) / (CAMERA_MAX_SIZE - CAMERA_MIN_SIZE));
        }

        public override void Clear()
        {
            base.Clear();

            if (m_CameraTransform != null && m_CameraInitialPosition.HasValue)
            {
                m_CameraTransform.position = m_CameraInitialPosition.Value;
            }

            // The manager may already be gone, for example during teardown, so size and flags are
            // restored only if it still exists; position is restored through the cached transform
            // regardless.
            if(CameraManager.IsInstanceNull == false)
            {
                if (m_CameraInitialOrthographicSize.HasValue)
                {
                    CameraManager.Instance.MainCamera.orthographicSize = m_CameraInitialOrthographicSize.Value;
                }

                if (m_InitialCameraClearFlags.HasValue)
                {
                    CameraManager.Instance.MainCamera.clearFlags = m_InitialCameraClearFlags.Value;
                }
            }

            // Dropping the transform makes Update, Ratio and TimeLeftToReachTarget inert until
            // AssignVisual runs again.
            m_CameraTransform = null;
            IsFollowing = false;
            UseStartTransform = false;
        }

        public void ForcePosition(float yPosition)
        {
            GoToPosition(yPosition, false);
        }

        private void GoToPosition(float yPosition, bool isLerped)
        {
            Vector3 position = m_CameraTransform.position;

            position.y = yPosition;
            if (isLerped)
            {
                // Lerp factor is deltaTime × 6. At 60 fps that is about 0.1, so each frame covers
                // about 10% of the remaining gap, which is an ease-out. Only y changes because the
                // target copies x and z from the current position.
                position = Vector3.Lerp(m_CameraTransform.position, position, Time.deltaTime * LERP_SPEED);
            }

            m_CameraTransform.position = position;
        }
    }
}
