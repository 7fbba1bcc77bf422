using System;
using UnityEngine;

namespace Landano.CYLAVEL.Common.TouchInputs
{
	/// <summary>
	/// Reports each touch that begins on it as a tap, with the world point under it, and counts the taps towards a
	/// required number.
	/// </summary>
	public class TapTouchController : BaseTouchable
	{
		#region Vars
		/// <summary>
		/// The taps since the tracking was last reset.
		/// </summary>
		private int m_TapCount;

		/// <summary>
		/// The taps that complete the tracking.
		/// </summary>
		private int m_RequiredTapsToComplete;
		#endregion

		#region Events
		/// <summary>
		/// A tap: the touch and the world point under it.
		/// </summary>
		public event Action<TouchEvent, Vector2> OnTapped;
		#endregion

		#region Public properties
		/// <summary>
		/// The taps that complete the tracking.
		/// </summary>
		public int RequiredTapsToComplete
		{
			set
			{
				m_RequiredTapsToComplete = value;
			}
		}

		/// <summary>
		/// The taps made over the taps required: 1 once they are all made, more past that.
		/// </summary>
		public float CompletionRatio
		{
			get
			{
				return (float)m_TapCount / m_RequiredTapsToComplete;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts counting the taps from zero.
		/// </summary>
		public void ResetTapsTracking()
		{
			m_TapCount = 0;
		}

		/// <summary>
		/// A touch began on the controller: it is a tap.
		/// </summary>
		/// <param name="evt">The touch</param>
		/// <returns>True: the touch is taken</returns>
		public override bool OnTouchBegan(TouchEvent evt)
		{
			m_TapCount++;
			if(OnTapped != null)
			{
				OnTapped(evt, TouchComponent.ScreenToWorldPoint(evt.position));
			}
			return true;
		}
		#endregion
	}
}
