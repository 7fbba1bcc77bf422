using System;
using UnityEngine;

namespace Landano.CYLAVEL.Common.TouchInputs
{
	/// <summary>
	/// Follows a touch that begins on it: its object moves under the finger (in x and y) as the finger moves, and each
	/// phase of the touch is reported.
	/// </summary>
	public class DragTouchController : BaseTouchable
	{
		#region Public Vars
		/// <summary>
		/// The drag began, once the object is under the finger.
		/// </summary>
		public Action<TouchEvent> m_OnTouchBeganAction;

		/// <summary>
		/// The finger moved, once the object followed it.
		/// </summary>
		public Action<TouchEvent> m_OnTouchMovedAction;

		/// <summary>
		/// The finger was lifted.
		/// </summary>
		public Action<TouchEvent> m_OnTouchEndedAction;
		#endregion

		#region Public Methods
		/// <summary>
		/// A touch began on the controller: the drag begins.
		/// </summary>
		/// <param name="evt">The touch</param>
		/// <returns>True: the touch is taken</returns>
		public override bool OnTouchBegan(TouchEvent evt)
		{
			FollowTouch(evt);
			if(m_OnTouchBeganAction != null)
			{
				m_OnTouchBeganAction(evt);
			}
			return true;
		}

		/// <summary>
		/// The finger moved: the object follows it.
		/// </summary>
		/// <param name="evt">The touch</param>
		public override void OnTouchMoved(TouchEvent evt)
		{
			FollowTouch(evt);
			if(m_OnTouchMovedAction != null)
			{
				m_OnTouchMovedAction(evt);
			}
		}

		/// <summary>
		/// The finger was lifted: the object stays where it is.
		/// </summary>
		/// <param name="evt">The touch</param>
		public override void OnTouchEnded(TouchEvent evt)
		{
			if(m_OnTouchEndedAction != null)
			{
				m_OnTouchEndedAction(evt);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Puts the object under the finger, keeping its depth.
		/// </summary>
		private void FollowTouch(TouchEvent evt)
		{
			Vector3 worldPoint = TouchComponent.ScreenToWorldPoint(evt.position);
			transform.position = new Vector3(worldPoint.x, worldPoint.y, transform.position.z);
		}
		#endregion
	}
}
