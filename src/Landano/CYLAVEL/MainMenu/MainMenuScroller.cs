/*
 * Extends the base scroller for the main menu: after each move, snap and at start it passes the
 * negated container position to the background, and it recenters either when the call-for-action
 * button fires or after 15 seconds without a registered touch. Every touch restarts the inactivity
 * timer. Awake subscribes ReCenter to the timer, but SetAutoCenterEnable assigns the timer's
 * callback outright. That replaces whatever was subscribed with either a handler that also
 * dispatches ON_SCROLLER_RECENTER or with nothing.
 */
using UnityEngine;

using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MainMenu
{
	public class MainMenuScroller : SimpleScroller
	{
		public const string ON_SCROLLER_RECENTER = "ON_SCROLLER_RECENTER";

		/// <summary>
		/// Seconds without a registered touch before the timer finishes.
		/// </summary>
		private const float TIME_INACTIVE_TO_RENCENTER_CAMERA = 15f;

		[SerializeField]
		private MainMenuBackground m_Background;
		[SerializeField]
		private CallForActionUI m_CallForActionUI;

		/// <summary>
		/// Restarted on each registered touch, so it only finishes after a full quiet stretch; what
		/// finishing does depends on the callback currently assigned.
		/// </summary>
		private Timer m_RecenterCameraTimer = new Timer(TIME_INACTIVE_TO_RENCENTER_CAMERA);

		public TouchHandler MenuTouchHandler
		{
			get
			{
				// Gives null when no touchable component is attached.
				if (m_TouchableComponent != null)
				{
					return m_TouchableComponent.getTouchHandler();
				}
				return null;
			}
		}

		protected override void Awake ()
		{
			base.Awake();

			m_CallForActionUI.OnButtonFired += ReCenter;

			m_RecenterCameraTimer.m_OnDone += ReCenter;
		}

		protected override void Start ()
		{
			base.Start();

			// The background receives the negated position, e.g. a container at (2, 0, 0) passes
			// (-2, 0, 0).
			m_Background.UpdateBounds(-m_ScrollingContainer.position);
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy();

			m_CallForActionUI.OnButtonFired -= ReCenter;
		}

		protected override void Update ()
		{
			base.Update();

			// The recenter timer is driven from this Update call.
			m_RecenterCameraTimer.Update();
		}

		public void SetAutoCenterEnable(bool enableAutoCenter)
		{
			if(enableAutoCenter == true)
			{
				// Assignment replaces every handler, including the ReCenter added in Awake, so
				// from now on finishing dispatches the recenter event and then recenters.
				m_RecenterCameraTimer.m_OnDone = OnRecenterTimerDone;
				m_RecenterCameraTimer.Start();
			}
			else
			{
				// The timer keeps running and restarting on touches, but finishing now does
				// nothing.
				m_RecenterCameraTimer.m_OnDone = null;
			}
		}

		public void SetCallForActionActive(bool active)
		{
			m_CallForActionUI.SetActive(active);
		}

		public void SetClampedSlicesActive(bool active)
		{
			if (active == true)
			{
				m_Background.CreateClampedSlices();
			}
			else
			{
				m_Background.ReleaseClampedSlices();
			}
		}

		public void ForceRecenter()
		{
			ReCenter();
		}

		protected void OnRecenterTimerDone()
		{
			// Lets listeners know the recenter came from inactivity; ForceRecenter and the
			// call-for-action button recenter without this event.
			GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = ON_SCROLLER_RECENTER });
			
			ReCenter();
		}

		protected override void OnScrollerMoved ()
		{
			base.OnScrollerMoved();

			if(m_ScrollingContainer != null && m_Background != null)
			{
				m_Background.UpdateBounds(-m_ScrollingContainer.position);
			}
		}

		protected override void OnTouchRegisteredFromTouchManager (TouchEvent touchEvent)
		{
			// Base is not called, so here a touch only restarts the inactivity countdown.
			m_RecenterCameraTimer.Start();
		}

		protected override void OnSnap ()
		{
			base.OnSnap();

			if(m_ScrollingContainer != null && m_Background != null)
			{
				// Same negated-position update as after a move, so the background matches where
				// the scroller settled.
				m_Background.UpdateBounds(-m_ScrollingContainer.transform.position);
			}
		}
	}
}
