using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// A panel shown and hidden by a timeline: its director's timeline runs forward to show the panel and backward to
	/// hide it. The panel's timer times the run: over the duration given (the timeline's own length when none is
	/// given), at once for a duration of zero or less. <see cref="OnShown"/> is called when a show ends.
	/// </summary>
	public class TimelineUIPanel : MonoBehaviour
	{
		#region Vars
		/// <summary>
		/// The director holding the show timeline: at its start the panel is hidden, at its end shown.
		/// </summary>
		[SerializeField]
		private PlayableDirector m_Director;

		/// <summary>
		/// Times the running show or hide.
		/// </summary>
		protected Timer m_Timer = new Timer();

		/// <summary>
		/// Whether the panel is shown, or being shown, rather than hidden.
		/// </summary>
		private bool m_IsShown;
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the panel over the timeline's own length.
		/// </summary>
		public void Show()
		{
			Show((float)m_Director.duration);
		}

		/// <summary>
		/// Shows the panel over the given duration, at once for zero or less.
		/// </summary>
		/// <param name="duration">The duration, in seconds</param>
		public void Show(float duration)
		{
			Run(true, duration);
		}

		/// <summary>
		/// Hides the panel over the timeline's own length.
		/// </summary>
		public void Hide()
		{
			Hide((float)m_Director.duration);
		}

		/// <summary>
		/// Hides the panel over the given duration, at once for zero or less.
		/// </summary>
		/// <param name="duration">The duration, in seconds</param>
		public void Hide(float duration)
		{
			Run(false, duration);
		}

		/// <summary>
		/// Hides the panel at once.
		/// </summary>
		public void HideImmediate()
		{
			Hide(0f);
		}
		#endregion

		#region Unity Methods
		protected virtual void Awake()
		{
			m_Timer.m_OnDone = OnRunDone;
		}

		protected virtual void Update()
		{
			m_Timer.Update();
			if(m_Timer.IsStarted)
			{
				Sample(m_Timer.Ratio);
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Called when a show ends.
		/// </summary>
		protected virtual void OnShown()
		{
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Starts a show or a hide, or makes it at once.
		/// </summary>
		private void Run(bool show, float duration)
		{
			m_IsShown = show;
			if(duration > 0f)
			{
				m_Timer.Start(duration);
				Sample(0f);
			}
			else
			{
				m_Timer.Stop();
				OnRunDone();
			}
		}

		/// <summary>
		/// Sets the panel at a point of the running show or hide, from 0 at its start to 1 at its end.
		/// </summary>
		private void Sample(float ratio)
		{
			m_Director.time = m_Director.duration * (m_IsShown ? ratio : 1f - ratio);
			m_Director.Evaluate();
		}

		/// <summary>
		/// Ends the show or hide: the panel is set at its end, and a show calls <see cref="OnShown"/>.
		/// </summary>
		private void OnRunDone()
		{
			Sample(1f);
			if(m_IsShown)
			{
				OnShown();
			}
		}
		#endregion
	}
}
