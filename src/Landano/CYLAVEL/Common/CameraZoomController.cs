using System;
using DG.Tweening;
using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Zooms the camera it is on onto a height of the world: a zoom of scale 2 shows half the width and height of the
	/// view the camera started with, centred on the height asked for. Unzooming goes back to that first view.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class CameraZoomController : MonoBehaviour
	{
		#region Events
		/// <summary>
		/// Raised when an eased zoom (or unzoom) reaches its end.
		/// </summary>
		public event Action OnZoomDone;
		#endregion

		#region Vars
		private Camera m_Camera;

		/// <summary>
		/// The camera's view at scale 1: its half height and the height of its centre.
		/// </summary>
		private float m_BaseSize;
		private float m_BaseY;

		private Tweener m_ZoomTween;
		#endregion

		#region Public properties
		/// <summary>
		/// The zoom now: the first view's height over the height shown.
		/// </summary>
		public float CurrentScale
		{
			get { return m_BaseSize / m_Camera.orthographicSize; }
		}

		/// <summary>
		/// The width of the view at scale 1, in world units.
		/// </summary>
		public float BaseScreenWidth
		{
			get { return 2f * m_BaseSize * m_Camera.aspect; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Eases the view onto the height and scale over the duration, then raises <see cref="OnZoomDone"/>.
		/// </summary>
		public void ZoomToY(float y, float duration, float scale)
		{
			if (m_ZoomTween != null)
			{
				m_ZoomTween.Kill();
			}
			float startY = transform.position.y;
			float startScale = CurrentScale;
			float ratio = 0f;
			m_ZoomTween = DOTween.To(() => ratio, value =>
			{
				ratio = value;
				SnapToY(Mathf.Lerp(startY, y, value), Mathf.Lerp(startScale, scale, value));
			}, 1f, duration).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				m_ZoomTween = null;
				if (OnZoomDone != null)
				{
					OnZoomDone();
				}
			});
		}

		/// <summary>
		/// Sets the view onto the height and scale at once.
		/// </summary>
		public void SnapToY(float y, float scale)
		{
			Vector3 position = transform.position;
			position.y = y;
			transform.position = position;
			m_Camera.orthographicSize = m_BaseSize / scale;
		}

		/// <summary>
		/// Eases the view back to the first one over the duration, then raises <see cref="OnZoomDone"/>.
		/// </summary>
		public void UnZoom(float duration)
		{
			ZoomToY(m_BaseY, duration, 1f);
		}
		#endregion

		#region Private Methods
		private void Awake()
		{
			m_Camera = GetComponent<Camera>();
			m_BaseSize = m_Camera.orthographicSize;
			m_BaseY = transform.position.y;
		}
		#endregion
	}
}
