using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Shakes its object (a camera, or the parent of one) about its place for a while: each frame it is set off by a
	/// random amount up to the shake's intensity along the shake's axes, then put back when the shake ends.
	/// </summary>
	public class CameraShakeController : MonoBehaviour
	{
		#region Vars
		/// <summary>
		/// The local position the object is shaken about, taken when a shake starts from rest.
		/// </summary>
		private Vector3 m_RestPosition;

		private float m_Intensity;
		private float m_Duration;
		private bool m_FadeOut;
		private RepositionToResizeCam.eAxis m_Axis;

		/// <summary>
		/// Seconds left of the running shake; zero or less at rest.
		/// </summary>
		private float m_TimeLeft;
		#endregion

		#region Private properties
		/// <summary>
		/// Whether a shake is running.
		/// </summary>
		private bool IsShaking
		{
			get { return m_TimeLeft > 0f; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts a shake. A shake asked for while another runs is dropped, unless it overrides the running one.
		/// </summary>
		/// <param name="intensity">The largest offset, in world units</param>
		/// <param name="duration">Seconds the shake lasts</param>
		/// <param name="overrideCurrent">Whether the shake replaces a running one</param>
		/// <param name="fadeOut">Whether the offset shrinks to nothing over the shake, rather than keeping its intensity</param>
		/// <param name="axis">The axes along which the object is shaken</param>
		public void Shake(float intensity, float duration, bool overrideCurrent, bool fadeOut, RepositionToResizeCam.eAxis axis)
		{
			if (IsShaking && !overrideCurrent)
			{
				return;
			}
			if (!IsShaking)
			{
				m_RestPosition = transform.localPosition;
			}
			m_Intensity = intensity;
			m_Duration = duration;
			m_TimeLeft = duration;
			m_FadeOut = fadeOut;
			m_Axis = axis;
		}
		#endregion

		#region Private Methods
		private void LateUpdate()
		{
			if (!IsShaking)
			{
				return;
			}

			m_TimeLeft -= Time.deltaTime;
			if (m_TimeLeft <= 0f)
			{
				transform.localPosition = m_RestPosition;
				return;
			}

			float strength = m_FadeOut ? m_Intensity * m_TimeLeft / m_Duration : m_Intensity;
			Vector3 offset = Vector3.zero;
			if (m_Axis != RepositionToResizeCam.eAxis.Y)
			{
				offset.x = Random.Range(-strength, strength);
			}
			if (m_Axis != RepositionToResizeCam.eAxis.X)
			{
				offset.y = Random.Range(-strength, strength);
			}
			transform.localPosition = m_RestPosition + offset;
		}
		#endregion
	}
}
