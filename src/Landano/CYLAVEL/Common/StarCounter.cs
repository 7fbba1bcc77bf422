using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Shows a star count on its text, and counts it up over a given time.
	/// </summary>
	public class StarCounter : MonoBehaviour
	{
		#region Vars
		[SerializeField]
		private TextMesh m_Text;

		private int m_Count;
		private int m_StartCount;
		private Timer m_IncrementTimer = new Timer(0f, false);
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the count at once.
		/// </summary>
		public void Initialize(int count)
		{
			m_IncrementTimer.Stop();
			m_Count = count;
			m_StartCount = count;
			ShowCount(count);
		}

		/// <summary>
		/// Counts up by the amount over the duration.
		/// </summary>
		public void IncrementCounter(int amount, float duration)
		{
			m_StartCount = m_Count;
			m_Count += amount;
			m_IncrementTimer.m_OnUpdate = OnIncrementUpdate;
			m_IncrementTimer.Start(duration);
		}
		#endregion

		#region Private Methods
		private void Update()
		{
			m_IncrementTimer.Update();
		}

		private void OnIncrementUpdate()
		{
			ShowCount((int)Mathf.Lerp(m_StartCount, m_Count, m_IncrementTimer.Ratio));
		}

		private void ShowCount(int count)
		{
			m_Text.text = count.ToString();
		}
		#endregion
	}
}
