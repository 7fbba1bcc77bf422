using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Scales its object for the main camera's aspect: between the scale set for a narrow screen and the one set for a
	/// wide screen, in proportion to where the aspect lies between the two (held at the nearer one outside them).
	/// </summary>
	public class ScaleToAspectRatio : MonoBehaviour
	{
		#region Vars
		/// <summary>
		/// The narrow screen (width by height) and the object's scale on it.
		/// </summary>
		[SerializeField]
		private Vector2 m_NarrowAspect = new Vector2(4f, 3f);
		[SerializeField]
		private Vector3 m_NarrowScale = Vector3.one;

		/// <summary>
		/// The wide screen (width by height) and the object's scale on it.
		/// </summary>
		[SerializeField]
		private Vector2 m_WideAspect = new Vector2(16f, 9f);
		[SerializeField]
		private Vector3 m_WideScale = Vector3.one;
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets the object's scale for the main camera's aspect now.
		/// </summary>
		public void Refresh()
		{
			float narrow = m_NarrowAspect.x / m_NarrowAspect.y;
			float wide = m_WideAspect.x / m_WideAspect.y;
			float ratio = (CameraManager.Instance.MainCamera.aspect - narrow) / (wide - narrow);
			transform.localScale = Vector3.Lerp(m_NarrowScale, m_WideScale, ratio);
		}
		#endregion
	}
}
