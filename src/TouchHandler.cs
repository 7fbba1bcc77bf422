using System.Collections.Generic;

/// <summary>
/// A touchable's entry in the <see cref="TouchManager"/>: its priority, whether it swallows the touches it takes, whether
/// it takes more than one at a time, and the touches it holds.
/// </summary>
public class TouchHandler
{
	#region Enums
	/// <summary>
	/// The order in which a touch that begins is offered: the highest priority first.
	/// </summary>
	public enum Priority
	{
		Interface1,
		Interface2,
		Interface3,
		Interface4,
		Interface5,
		Interface6
	}
	#endregion

	#region Public Vars
	/// <summary>
	/// Whether a touch this handler takes is offered to no handler after it.
	/// </summary>
	public bool m_swallowsTouches = true;

	/// <summary>
	/// Whether this handler takes a new touch while it holds another.
	/// </summary>
	public bool m_HandleMultipleTouch = false;
	#endregion

	#region Vars
	/// <summary>
	/// The touchable component the touches are handed to.
	/// </summary>
	private readonly TouchableComponent m_Component;

	/// <summary>
	/// The touches taken and not yet ended.
	/// </summary>
	private readonly List<TouchEvent> m_Touches = new List<TouchEvent>();
	#endregion

	#region Constructor
	/// <summary>
	/// The handler of a touchable component.
	/// </summary>
	/// <param name="component">The component the touches are handed to</param>
	internal TouchHandler(TouchableComponent component)
	{
		m_Component = component;
	}
	#endregion

	#region Internal properties
	/// <summary>
	/// Where the handler stands in the order touches are offered.
	/// </summary>
	internal Priority TouchPriority { get; set; }
	#endregion

	#region Internal Methods
	/// <summary>
	/// Offers a touch that begins.
	/// </summary>
	/// <param name="evt">The touch</param>
	/// <returns>True when the handler took it</returns>
	internal bool TouchBegan(TouchEvent evt)
	{
		if((!m_HandleMultipleTouch && m_Touches.Count > 0) || !m_Component.OnTouchBegan(evt))
		{
			return false;
		}
		m_Touches.Add(evt);
		return true;
	}

	/// <summary>
	/// Whether the handler holds the touch.
	/// </summary>
	/// <param name="evt">The touch</param>
	/// <returns>True when it took the touch and the touch has not ended</returns>
	internal bool Holds(TouchEvent evt)
	{
		return m_Touches.Contains(evt);
	}

	/// <summary>
	/// Hands on the move of a touch the handler holds.
	/// </summary>
	/// <param name="evt">The touch</param>
	internal void TouchMoved(TouchEvent evt)
	{
		m_Component.OnTouchMoved(evt);
	}

	/// <summary>
	/// Hands on the end of a touch the handler holds.
	/// </summary>
	/// <param name="evt">The touch</param>
	internal void TouchEnded(TouchEvent evt)
	{
		m_Touches.Remove(evt);
		m_Component.OnTouchEnded(evt);
	}

	/// <summary>
	/// Lets go of a touch without handing anything on.
	/// </summary>
	/// <param name="evt">The touch</param>
	internal void Forget(TouchEvent evt)
	{
		m_Touches.Remove(evt);
	}

	/// <summary>
	/// Lets go of every touch without handing anything on.
	/// </summary>
	internal void ForgetAll()
	{
		m_Touches.Clear();
	}
	#endregion
}
