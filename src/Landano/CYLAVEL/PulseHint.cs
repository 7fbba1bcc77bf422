using UnityEngine;

namespace Landano.CYLAVEL
{
	/// <summary>
	/// Draws the eye to its object by pulsing its scale while turned on, at once or after a while without input. It
	/// runs on unscaled time, so it pulses in a paused game too.
	/// </summary>
	public class PulseHint : MonoBehaviour
	{
		#region Vars
		/// <summary>
		/// Seconds a hint turned on without pulsing at once waits before it pulses.
		/// </summary>
		[SerializeField]
		private float m_InactivityDelay = 2f;

		/// <summary>
		/// How much the scale grows at the top of a pulse, e.g. 0.1 for 10%.
		/// </summary>
		[SerializeField]
		private float m_PulseAmplitude = 0.1f;

		[SerializeField]
		private float m_PulsePeriod = 1f;

		private Vector3 m_BaseScale;
		private bool m_IsOn;

		/// <summary>
		/// Seconds since the pulse started; negative while waiting.
		/// </summary>
		private float m_PulseTime;
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts pulsing, at once or after the inactivity delay.
		/// </summary>
		public void TurnOn(bool pulseNow)
		{
			m_IsOn = true;
			m_PulseTime = pulseNow ? 0f : -m_InactivityDelay;
		}

		/// <summary>
		/// Stops pulsing and puts the scale back.
		/// </summary>
		public void TurnOff()
		{
			m_IsOn = false;
			transform.localScale = m_BaseScale;
		}
		#endregion

		#region Private Methods
		private void Awake()
		{
			m_BaseScale = transform.localScale;
		}

		private void Update()
		{
			if (!m_IsOn)
			{
				return;
			}

			m_PulseTime += Time.unscaledDeltaTime;
			if (m_PulseTime >= 0f)
			{
				transform.localScale = m_BaseScale * (1f + m_PulseAmplitude * Mathf.Abs(Mathf.Sin(Mathf.PI * m_PulseTime / m_PulsePeriod)));
			}
		}
		#endregion
	}
}
