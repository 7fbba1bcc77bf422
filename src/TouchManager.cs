using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dispatches the touches to the game. The flow turns it off during transitions.
/// Each frame it turns the device's touches, or the mouse's left button when there are none, into touch events: a touch
/// that begins is offered to the registered handlers from the highest priority down (among equal priorities, the last
/// registered first) until one that takes it swallows it; its moves and its end go to the handlers that took it. While
/// some handlers are listed as allowable, only those get touches.
/// </summary>
public class TouchManager : SingletonComponent<TouchManager>
{
	#region Constants
	/// <summary>
	/// The finger id under which the mouse is handed on.
	/// </summary>
	private const int MOUSE_FINGER_ID = -1;
	#endregion

	#region Vars
	/// <summary>
	/// The registered handlers, in the order touches are offered.
	/// </summary>
	private readonly List<TouchHandler> m_TouchHandlers = new List<TouchHandler>();

	/// <summary>
	/// The handlers that alone get touches while the list is not empty. A handler added twice stays allowed until it is
	/// removed twice.
	/// </summary>
	private readonly List<TouchHandler> m_AllowableTouches = new List<TouchHandler>();

	/// <summary>
	/// The touches under way, by finger id.
	/// </summary>
	private readonly Dictionary<int, TouchEvent> m_Touches = new Dictionary<int, TouchEvent>();
	#endregion

	#region Events
	/// <summary>
	/// Raised for each touch that begins while touches are handed on, before any handler is offered it.
	/// </summary>
	public event Action<TouchEvent> OnTouchRegistered;
	#endregion

	#region Public properties
	/// <summary>
	/// Whether the touches are handed on. While it is off they are ignored.
	/// </summary>
	public bool IsHandlingTouches { get; set; } = true;
	#endregion

	#region Public Methods
	/// <summary>
	/// Lets the handler get touches while the allowable list is not empty, and keeps the others from getting any.
	/// </summary>
	/// <param name="handler">The handler</param>
	public void AddToAllowableTouches(TouchHandler handler)
	{
		m_AllowableTouches.Add(handler);
	}

	/// <summary>
	/// Takes the handler off the allowable list once. When the list is empty, every handler gets touches again.
	/// </summary>
	/// <param name="handler">The handler</param>
	public void RemoveFromAllowableTouches(TouchHandler handler)
	{
		m_AllowableTouches.Remove(handler);
	}

	/// <summary>
	/// Drops every touch under way: the handlers holding them get nothing more of them.
	/// </summary>
	public void CancelAllTouches()
	{
		foreach(TouchHandler handler in m_TouchHandlers)
		{
			handler.ForgetAll();
		}
		m_Touches.Clear();
	}
	#endregion

	#region Internal Methods
	/// <summary>
	/// Registers a handler, before the handlers of its priority and lower.
	/// </summary>
	/// <param name="handler">The handler</param>
	internal void AddTouchHandler(TouchHandler handler)
	{
		m_TouchHandlers.Remove(handler);
		int index = m_TouchHandlers.FindIndex(registered => registered.TouchPriority <= handler.TouchPriority);
		m_TouchHandlers.Insert(index < 0 ? m_TouchHandlers.Count : index, handler);
	}

	/// <summary>
	/// Unregisters a handler.
	/// </summary>
	/// <param name="handler">The handler</param>
	internal void RemoveTouchHandler(TouchHandler handler)
	{
		m_TouchHandlers.Remove(handler);
	}
	#endregion

	#region Unity Methods
	/// <summary>
	/// Hands on this frame's touches, or the mouse when there are none.
	/// </summary>
	protected void Update()
	{
		if(Input.touchCount > 0)
		{
			foreach(Touch touch in Input.touches)
			{
				HandleTouch(touch.fingerId, touch.phase, touch.position);
			}
		}
		else
		{
			Vector2 mousePosition = Input.mousePosition;
			if(Input.GetMouseButtonDown(0))
			{
				HandleTouch(MOUSE_FINGER_ID, TouchPhase.Began, mousePosition);
			}
			else if(Input.GetMouseButton(0))
			{
				HandleTouch(MOUSE_FINGER_ID, TouchPhase.Moved, mousePosition);
			}
			if(Input.GetMouseButtonUp(0))
			{
				HandleTouch(MOUSE_FINGER_ID, TouchPhase.Ended, mousePosition);
			}
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Hands on one phase of a finger's touch. While touches are off, a touch that ends is only dropped, so that no
	/// handler keeps holding it.
	/// </summary>
	private void HandleTouch(int fingerId, TouchPhase phase, Vector2 position)
	{
		TouchEvent evt;
		m_Touches.TryGetValue(fingerId, out evt);
		switch(phase)
		{
			case TouchPhase.Began:
				if(IsHandlingTouches)
				{
					// A finger that touches again ends the touch it lost.
					Drop(fingerId, evt);
					evt = new TouchEvent(position);
					m_Touches[fingerId] = evt;
					if(OnTouchRegistered != null)
					{
						OnTouchRegistered(evt);
					}
					foreach(TouchHandler handler in m_TouchHandlers.ToArray())
					{
						if(IsAllowed(handler) && handler.TouchBegan(evt) && handler.m_swallowsTouches)
						{
							break;
						}
					}
				}
				break;

			case TouchPhase.Moved:
				if(IsHandlingTouches && evt != null && evt.position != position)
				{
					evt.position = position;
					foreach(TouchHandler handler in m_TouchHandlers.ToArray())
					{
						if(handler.Holds(evt) && IsAllowed(handler))
						{
							handler.TouchMoved(evt);
						}
					}
				}
				break;

			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				if(!IsHandlingTouches)
				{
					Drop(fingerId, evt);
				}
				else if(evt != null)
				{
					m_Touches.Remove(fingerId);
					evt.position = position;
					foreach(TouchHandler handler in m_TouchHandlers.ToArray())
					{
						if(handler.Holds(evt))
						{
							if(IsAllowed(handler))
							{
								handler.TouchEnded(evt);
							}
							else
							{
								handler.Forget(evt);
							}
						}
					}
				}
				break;
		}
	}

	/// <summary>
	/// Drops a finger's touch: the handlers holding it get nothing more of it.
	/// </summary>
	private void Drop(int fingerId, TouchEvent evt)
	{
		if(evt != null)
		{
			m_Touches.Remove(fingerId);
			foreach(TouchHandler handler in m_TouchHandlers)
			{
				handler.Forget(evt);
			}
		}
	}

	/// <summary>
	/// Whether the handler is registered and may get touches.
	/// </summary>
	private bool IsAllowed(TouchHandler handler)
	{
		return m_TouchHandlers.Contains(handler) && (m_AllowableTouches.Count == 0 || m_AllowableTouches.Contains(handler));
	}
	#endregion
}
