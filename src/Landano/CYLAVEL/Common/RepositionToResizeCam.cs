using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Holds its object at a point of a camera's view, so that it keeps its place against the screen's edges whatever
	/// the screen's size: each refresh moves it, along its axes, onto that point of the camera's view as it is now.
	/// </summary>
	public class RepositionToResizeCam : MonoBehaviour
	{
		#region Nested Types
		/// <summary>
		/// The axes a position follows.
		/// </summary>
		public enum eAxis
		{
			X,
			Y,
			X_AND_Y
		}
		#endregion

		#region Vars
		/// <summary>
		/// The point of the view the object is held at, from (0, 0) at the bottom left to (1, 1) at the top right.
		/// </summary>
		[SerializeField]
		private Vector2 m_ViewportPosition = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// The axes along which the object is moved; along the others it stays.
		/// </summary>
		[SerializeField]
		private eAxis m_Axis = eAxis.X_AND_Y;
		#endregion

		#region Public Methods
		/// <summary>
		/// Moves the object onto its point of the main camera's view, or of the GUI camera's.
		/// </summary>
		/// <param name="guiCamera">Whether the object is seen by the GUI camera rather than the main one</param>
		public void Refresh(bool guiCamera)
		{
			Camera camera = guiCamera ? CameraManager.Instance.GUICamera : CameraManager.Instance.MainCamera;
			Vector3 point = camera.ViewportToWorldPoint(m_ViewportPosition);
			Vector3 position = transform.position;
			if (m_Axis != eAxis.Y)
			{
				position.x = point.x;
			}
			if (m_Axis != eAxis.X)
			{
				position.y = point.y;
			}
			transform.position = position;
		}
		#endregion
	}
}
