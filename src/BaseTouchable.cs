using UnityEngine;

/// <summary>
/// A component that takes the touches that begin on its collider (or anywhere, when it has none) while it is active. It
/// registers in the touch manager on Start and leaves it when destroyed. Observers can register to it.
/// </summary>
public class BaseTouchable : Subject, ITouchable
{
	#region Vars
	/// <summary>
	/// Where the touchable stands in the order touches are offered.
	/// </summary>
	[SerializeField]
	protected TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Interface1;

	/// <summary>
	/// Whether the touchable is seen through the GUI camera rather than the main camera.
	/// </summary>
	[SerializeField]
	protected bool m_IsInterface = false;

	/// <summary>
	/// The touch component, created on first use.
	/// </summary>
	private TouchableComponent m_TouchComponent;
	#endregion

	#region Public properties
	/// <summary>
	/// The component joining this touchable to the touch manager.
	/// </summary>
	public TouchableComponent TouchComponent
	{
		get
		{
			if(m_TouchComponent == null)
			{
				m_TouchComponent = new TouchableComponent(this, m_IsInterface);
			}
			return m_TouchComponent;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Shows or hides the touchable's object. A hidden touchable takes no touches.
	/// </summary>
	/// <param name="active">Whether the object is active</param>
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// A touch began on this touchable. It takes it.
	/// </summary>
	/// <param name="evt">The touch</param>
	/// <returns>True to take the touch</returns>
	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		return true;
	}

	/// <summary>
	/// A touch this touchable took moved.
	/// </summary>
	/// <param name="evt">The touch</param>
	public virtual void OnTouchMoved(TouchEvent evt)
	{
	}

	/// <summary>
	/// A touch this touchable took ended.
	/// </summary>
	/// <param name="evt">The touch</param>
	public virtual void OnTouchEnded(TouchEvent evt)
	{
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Registers in the touch manager.
	/// </summary>
	protected virtual void Start()
	{
		TouchComponent.RegisterTouchComponent(m_TouchPriority);
	}

	/// <summary>
	/// Leaves the touch manager.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		TouchComponent.UnregisterTouchComponent();
	}
	#endregion
}
