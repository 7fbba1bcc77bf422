using System;
using UnityEngine;

/// <summary>
/// A button pressed by touch. A press on it raises the down response; releasing it on the button fires it (the fired
/// response, and the subclass's <see cref="OnButtonFire"/>), while dragging off it or cancelling it raises the up
/// response instead. Observers are notified of each with an <see cref="eButtonEvent"/>.
/// </summary>
public class UIButton : BaseTouchable
{
	#region Enums
	/// <summary>
	/// What the button tells its observers.
	/// </summary>
	public enum eButtonEvent
	{
		DOWN,
		UP,
		FIRED
	}
	#endregion

	#region Public Vars
	/// <summary>
	/// Whether the button takes presses.
	/// </summary>
	public bool m_IsEnabled = true;

	/// <summary>
	/// The button's picture.
	/// </summary>
	public LandanoSprite m_Sprite;
	#endregion

	#region Vars
	/// <summary>
	/// The flow action a subclass triggers when the button fires.
	/// </summary>
	[SerializeField]
	protected string m_ActionKey;

	/// <summary>
	/// Whether a press is under way.
	/// </summary>
	private bool m_IsPressed;
	#endregion

	#region Events
	/// <summary>
	/// The button was pressed.
	/// </summary>
	public event Action ButtonDownResponse;

	/// <summary>
	/// A press ended without firing: dragged off, or cancelled.
	/// </summary>
	public event Action ButtonUpResponse;

	/// <summary>
	/// A press was released on the button.
	/// </summary>
	public event Action ButtonFiredResponse;
	#endregion

	#region Public properties
	/// <summary>
	/// The button's handler in the touch manager.
	/// </summary>
	public TouchHandler TouchHandler
	{
		get
		{
			return TouchComponent.getTouchHandler();
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Enables or disables the button. Disabling it cancels a press under way.
	/// </summary>
	/// <param name="isEnabled">Whether the button takes presses</param>
	public void SetEnabled(bool isEnabled)
	{
		m_IsEnabled = isEnabled;
		if(!isEnabled)
		{
			CancelButton();
		}
	}

	/// <summary>
	/// Ends a press under way without firing.
	/// </summary>
	public void CancelButton()
	{
		if(m_IsPressed)
		{
			m_IsPressed = false;
			if(ButtonUpResponse != null)
			{
				ButtonUpResponse();
			}
			NotifyObservers(eButtonEvent.UP);
		}
	}

	/// <summary>
	/// Whether a notification is this button firing.
	/// </summary>
	/// <param name="aSubject">The subject that notified</param>
	/// <param name="aArgs">What it sent</param>
	/// <returns>True when this button fired</returns>
	public bool IsFired(ISubject aSubject, object aArgs)
	{
		return ReferenceEquals(aSubject, this) && aArgs is eButtonEvent && (eButtonEvent)aArgs == eButtonEvent.FIRED;
	}

	/// <summary>
	/// The button fired: raises the fired response and tells the observers.
	/// </summary>
	public virtual void OnButtonFire()
	{
		if(ButtonFiredResponse != null)
		{
			ButtonFiredResponse();
		}
		NotifyObservers(eButtonEvent.FIRED);
	}

	/// <summary>
	/// A touch began on the button: an enabled button takes it as a press.
	/// </summary>
	/// <param name="evt">The touch</param>
	/// <returns>True when the button is enabled</returns>
	public override bool OnTouchBegan(TouchEvent evt)
	{
		if(!m_IsEnabled)
		{
			return false;
		}

		m_IsPressed = true;
		if(ButtonDownResponse != null)
		{
			ButtonDownResponse();
		}
		NotifyObservers(eButtonEvent.DOWN);
		return true;
	}

	/// <summary>
	/// The press moved: leaving the button cancels it.
	/// </summary>
	/// <param name="evt">The touch</param>
	public override void OnTouchMoved(TouchEvent evt)
	{
		if(m_IsPressed && !TouchComponent.IsTouchInside(evt))
		{
			CancelButton();
		}
	}

	/// <summary>
	/// The press was released: on the button it fires, elsewhere it is cancelled.
	/// </summary>
	/// <param name="evt">The touch</param>
	public override void OnTouchEnded(TouchEvent evt)
	{
		if(m_IsPressed)
		{
			if(TouchComponent.IsTouchInside(evt))
			{
				m_IsPressed = false;
				OnButtonFire();
			}
			else
			{
				CancelButton();
			}
		}
	}
	#endregion
}
