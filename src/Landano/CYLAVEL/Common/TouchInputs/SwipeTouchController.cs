using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.Common.TouchInputs
{
	/// <summary>
	/// Reports a swipe once a touch that began on it has travelled the threshold (in screen pixels) from its start, with
	/// the direction of that travel (one of eight). A touch reports one swipe, unless the start is reset to where the
	/// finger is, which lets it report the next.
	/// </summary>
	public class SwipeTouchController : BaseTouchable
	{
		#region Enums
		/// <summary>
		/// The eight directions of a swipe, one bit each, so that several can be asked for at once.
		/// </summary>
		[Flags]
		public enum eSwipeDirection
		{
			RIGHT = 1,
			LEFT = 2,
			TOP = 4,
			BOTTOM = 8,
			TOP_LEFT = 16,
			TOP_RIGHT = 32,
			BOTTOM_LEFT = 64,
			BOTTOM_RIGHT = 128
		}
		#endregion

		#region Nested classes
		/// <summary>
		/// A swipe that was made.
		/// </summary>
		public class SwipeData
		{
			/// <summary>
			/// The direction of the swipe.
			/// </summary>
			private readonly eSwipeDirection m_Direction;

			/// <summary>
			/// A swipe in the given direction.
			/// </summary>
			/// <param name="direction">The direction</param>
			public SwipeData(eSwipeDirection direction)
			{
				m_Direction = direction;
			}

			/// <summary>
			/// Whether the swipe is in the direction, or in one of the directions.
			/// </summary>
			/// <param name="directions">One direction, or several joined with |</param>
			/// <returns>True when the swipe's direction is among them</returns>
			public bool IsInDirection(eSwipeDirection directions)
			{
				return (directions & m_Direction) != 0;
			}
		}
		#endregion

		#region Constants
		/// <summary>
		/// The angles of each direction, in degrees counterclockwise from the right; the first is the direction's own.
		/// Right is both 0 and 360.
		/// </summary>
		public static readonly Dictionary<eSwipeDirection, int[]> SWIPE_DIRECTION_TO_DEGREES = new Dictionary<eSwipeDirection, int[]>
		{
			{ eSwipeDirection.RIGHT, new int[] { 0, 360 } },
			{ eSwipeDirection.TOP_RIGHT, new int[] { 45 } },
			{ eSwipeDirection.TOP, new int[] { 90 } },
			{ eSwipeDirection.TOP_LEFT, new int[] { 135 } },
			{ eSwipeDirection.LEFT, new int[] { 180 } },
			{ eSwipeDirection.BOTTOM_LEFT, new int[] { 225 } },
			{ eSwipeDirection.BOTTOM, new int[] { 270 } },
			{ eSwipeDirection.BOTTOM_RIGHT, new int[] { 315 } }
		};

		/// <summary>
		/// A swipe belongs to the direction whose angle is within this many degrees of its own.
		/// </summary>
		private const float HALF_DIRECTION_DEGREES = 22.5f;
		#endregion

		#region Public Vars
		/// <summary>
		/// A swipe was made.
		/// </summary>
		public Action<SwipeData> m_OnSwipeTrigerred;
		#endregion

		#region Vars
		/// <summary>
		/// The travel, in screen pixels, that makes a swipe.
		/// </summary>
		private float m_SwipeThreshold;

		/// <summary>
		/// Where the swipe is measured from.
		/// </summary>
		private Vector2 m_InitialPosition;

		/// <summary>
		/// Where the finger last was.
		/// </summary>
		private Vector2 m_LastPosition;

		/// <summary>
		/// Whether the touch already reported its swipe.
		/// </summary>
		private bool m_IsSwipeTriggered;
		#endregion

		#region Public properties
		/// <summary>
		/// The travel, in screen pixels, that makes a swipe.
		/// </summary>
		public float SwipeThreshold
		{
			set
			{
				m_SwipeThreshold = value;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Measures the next swipe from where the finger is, so that the touch can report another.
		/// </summary>
		public void ResetSwipeInitialPosition()
		{
			m_InitialPosition = m_LastPosition;
			m_IsSwipeTriggered = false;
		}

		/// <summary>
		/// A touch began on the controller: the swipe is measured from here.
		/// </summary>
		/// <param name="evt">The touch</param>
		/// <returns>True: the touch is taken</returns>
		public override bool OnTouchBegan(TouchEvent evt)
		{
			m_LastPosition = evt.position;
			ResetSwipeInitialPosition();
			return true;
		}

		/// <summary>
		/// The finger moved: past the threshold, the swipe is reported once.
		/// </summary>
		/// <param name="evt">The touch</param>
		public override void OnTouchMoved(TouchEvent evt)
		{
			m_LastPosition = evt.position;
			Vector2 travel = m_LastPosition - m_InitialPosition;
			if(!m_IsSwipeTriggered && travel.magnitude >= m_SwipeThreshold)
			{
				// Set before the report, so that a reset made while handling it lets the touch report again.
				m_IsSwipeTriggered = true;
				if(m_OnSwipeTrigerred != null)
				{
					m_OnSwipeTrigerred(new SwipeData(GetDirection(travel)));
				}
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The direction whose angle is closest to the travel's.
		/// </summary>
		private static eSwipeDirection GetDirection(Vector2 travel)
		{
			float angle = (float)Math.Atan2(travel.y, travel.x) * Mathf.Rad2Deg;
			if(angle < 0f)
			{
				angle += 360f;
			}

			foreach(KeyValuePair<eSwipeDirection, int[]> direction in SWIPE_DIRECTION_TO_DEGREES)
			{
				foreach(int degrees in direction.Value)
				{
					if(Mathf.Abs(angle - degrees) <= HALF_DIRECTION_DEGREES)
					{
						return direction.Key;
					}
				}
			}
			return eSwipeDirection.RIGHT;
		}
		#endregion
	}
}
