using UnityEngine;

/// <summary>
/// Joins an <see cref="ITouchable"/> to the <see cref="TouchManager"/>: it registers the touchable's handler, and offers
/// it a touch that begins only while the touchable is active and the touch lands on its collider. The collider is seen
/// through the GUI camera for an interface touchable, through the main camera otherwise; a touchable without a collider
/// takes touches anywhere on the screen.
/// </summary>
public class TouchableComponent
{
	#region Vars
	/// <summary>
	/// The touchable the touches are handed to.
	/// </summary>
	private readonly ITouchable m_Owner;

	/// <summary>
	/// Whether the touchable is seen through the GUI camera rather than the main camera.
	/// </summary>
	private readonly bool m_IsInterface;

	/// <summary>
	/// The touchable's handler in the touch manager.
	/// </summary>
	private readonly TouchHandler m_TouchHandler;
	#endregion

	#region Constructor
	/// <summary>
	/// The touch component of a touchable. It takes no touch until registered.
	/// </summary>
	/// <param name="owner">The touchable</param>
	/// <param name="isInterface">Whether the touchable is seen through the GUI camera rather than the main camera</param>
	public TouchableComponent(ITouchable owner, bool isInterface)
	{
		m_Owner = owner;
		m_IsInterface = isInterface;
		m_TouchHandler = new TouchHandler(this);
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Registers the touchable's handler in the touch manager at the given priority.
	/// </summary>
	/// <param name="priority">Where the touchable stands in the order touches are offered</param>
	public void RegisterTouchComponent(TouchHandler.Priority priority)
	{
		m_TouchHandler.TouchPriority = priority;
		TouchManager.Instance.AddTouchHandler(m_TouchHandler);
	}

	/// <summary>
	/// Removes the touchable's handler from the touch manager.
	/// </summary>
	public void UnregisterTouchComponent()
	{
		if(!TouchManager.IsInstanceNull)
		{
			TouchManager.Instance.RemoveTouchHandler(m_TouchHandler);
		}
	}

	/// <summary>
	/// The touchable's handler in the touch manager.
	/// </summary>
	/// <returns>The handler</returns>
	public TouchHandler getTouchHandler()
	{
		return m_TouchHandler;
	}
	#endregion

	#region Internal Methods
	/// <summary>
	/// The world point under a screen position, through the touchable's camera.
	/// </summary>
	/// <param name="screenPosition">The screen position, in pixels</param>
	/// <returns>The world point, on the camera's plane</returns>
	internal Vector3 ScreenToWorldPoint(Vector2 screenPosition)
	{
		return Camera.ScreenToWorldPoint(screenPosition);
	}

	/// <summary>
	/// Whether the touch is on the touchable's collider, or anywhere when it has none.
	/// </summary>
	/// <param name="evt">The touch</param>
	/// <returns>True when the touch is on the touchable</returns>
	internal bool IsTouchInside(TouchEvent evt)
	{
		Component owner = m_Owner as Component;
		if(owner == null)
		{
			return true;
		}

		Collider2D collider2D = owner.GetComponent<Collider2D>();
		if(collider2D != null)
		{
			return collider2D.OverlapPoint(ScreenToWorldPoint(evt.position));
		}

		Collider collider = owner.GetComponent<Collider>();
		if(collider != null)
		{
			RaycastHit hit;
			return collider.Raycast(Camera.ScreenPointToRay(evt.position), out hit, float.MaxValue);
		}
		return true;
	}

	/// <summary>
	/// Offers a touch that begins to the touchable, when it is active and the touch is on it.
	/// </summary>
	/// <param name="evt">The touch</param>
	/// <returns>True when the touchable took it</returns>
	internal bool OnTouchBegan(TouchEvent evt)
	{
		Behaviour owner = m_Owner as Behaviour;
		if(owner != null && (!owner.enabled || !owner.gameObject.activeInHierarchy))
		{
			return false;
		}
		return IsTouchInside(evt) && m_Owner.OnTouchBegan(evt);
	}

	/// <summary>
	/// Hands on the move of a touch the touchable took.
	/// </summary>
	/// <param name="evt">The touch</param>
	internal void OnTouchMoved(TouchEvent evt)
	{
		m_Owner.OnTouchMoved(evt);
	}

	/// <summary>
	/// Hands on the end of a touch the touchable took.
	/// </summary>
	/// <param name="evt">The touch</param>
	internal void OnTouchEnded(TouchEvent evt)
	{
		m_Owner.OnTouchEnded(evt);
	}
	#endregion

	#region Private properties
	/// <summary>
	/// The camera the touchable is seen through.
	/// </summary>
	private Camera Camera
	{
		get
		{
			return m_IsInterface ? CameraManager.Instance.GUICamera : CameraManager.Instance.MainCamera;
		}
	}
	#endregion
}
