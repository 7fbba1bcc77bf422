using DG.Tweening;
using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
	/// <summary>
	/// The bar beside a scroller: it shows while the scroller moves and hides again after a while without a scroll.
	/// Locked, the scroller's moves leave it as it is.
	/// </summary>
	public class ScrollBar : MonoBehaviour
	{
		#region Constants
		private const float SHOW_HIDE_DURATION = 0.2f;
		#endregion

		#region Vars
		/// <summary>
		/// The scroller the bar follows.
		/// </summary>
		[SerializeField]
		private SimpleScroller m_Scroller;

		/// <summary>
		/// Seconds without a scroll before the bar hides.
		/// </summary>
		[SerializeField]
		private float m_IdleTime = 2f;

		private Timer m_IdleTimer;
		private Vector3 m_ShownScale;
		#endregion

		#region Public properties
		/// <summary>
		/// While set, the scroller's moves do not show the bar.
		/// </summary>
		public bool IsTouchLocked { get; set; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the bar and starts the wait before it hides again.
		/// </summary>
		public void ResetIdle()
		{
			Show(false);
			m_IdleTimer.Start();
		}

		/// <summary>
		/// Shows the bar, at once or growing in.
		/// </summary>
		public void Show(bool immediate)
		{
			transform.DOKill();
			if (immediate)
			{
				transform.localScale = m_ShownScale;
			}
			else
			{
				transform.DOScale(m_ShownScale, SHOW_HIDE_DURATION);
			}
		}

		/// <summary>
		/// Hides the bar, at once or shrinking out.
		/// </summary>
		public void Hide(bool immediate)
		{
			m_IdleTimer.Stop();
			transform.DOKill();
			if (immediate)
			{
				transform.localScale = Vector3.zero;
			}
			else
			{
				transform.DOScale(Vector3.zero, SHOW_HIDE_DURATION);
			}
		}
		#endregion

		#region Private Methods
		private void Awake()
		{
			m_ShownScale = transform.localScale;
			m_IdleTimer = new Timer(m_IdleTime);
			m_IdleTimer.m_OnDone = () => Hide(false);
			if (m_Scroller != null)
			{
				m_Scroller.OnScrollerScrolled += OnScrollerScrolled;
			}
		}

		private void OnDestroy()
		{
			if (m_Scroller != null)
			{
				m_Scroller.OnScrollerScrolled -= OnScrollerScrolled;
			}
		}

		private void Update()
		{
			m_IdleTimer.Update();
		}

		private void OnScrollerScrolled()
		{
			if (!IsTouchLocked)
			{
				ResetIdle();
			}
		}
		#endregion
	}
}
