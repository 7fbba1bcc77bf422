using UnityEngine;

/// <summary>
/// An object the player moves with a finger: it takes the touches that begin on it, keeps the finger holding it and
/// where that finger is in the world, and tells its observers when it is touched and released
/// (<see cref="TouchStates"/>). Subclasses place the object from the finger.
/// </summary>
public class TransformableController : BaseTouchable
{
	#region Enums
	/// <summary>
	/// What the controller tells its observers.
	/// </summary>
	public enum TouchStates
	{
		Touched,
		Released
	}
	#endregion

	#region Nested types
	/// <summary>
	/// The finger holding the object.
	/// </summary>
	protected class Finger
	{
		/// <summary>
		/// The finger's touch.
		/// </summary>
		public TouchEvent Touch;

		/// <summary>
		/// Where the finger is, in the world.
		/// </summary>
		public Vector3 Position;
	}
	#endregion

	#region Vars
	/// <summary>
	/// Whether the player may move the object.
	/// </summary>
	[SerializeField]
	protected bool m_IsDraggable = true;

	/// <summary>
	/// The finger holding the object, null while none does.
	/// </summary>
	protected Finger m_FirstFinger;

	/// <summary>
	/// The world point last touched.
	/// </summary>
	protected Vector3 m_CurrentTouchedPosition;

	/// <summary>
	/// The camera the object is seen through.
	/// </summary>
	protected Camera m_Camera;

	/// <summary>
	/// From the finger to the object, taken when the touch began, so the object does not jump under the finger.
	/// </summary>
	protected Vector3 m_Offset;
	#endregion

	#region Public Methods
	/// <summary>
	/// A touch began on the object: its finger now holds it.
	/// </summary>
	/// <param name="evt">The touch</param>
	/// <returns>True: the touch is taken</returns>
	public override bool OnTouchBegan(TouchEvent evt)
	{
		m_FirstFinger = new Finger { Touch = evt };
		UpdateFinger();
		m_CurrentTouchedPosition = m_FirstFinger.Position;
		m_Offset = transform.position - m_FirstFinger.Position;
		m_Offset.z = 0f;
		NotifyObservers(TouchStates.Touched);
		return true;
	}

	/// <summary>
	/// The finger moved.
	/// </summary>
	/// <param name="evt">The touch</param>
	public override void OnTouchMoved(TouchEvent evt)
	{
		UpdateFinger();
	}

	/// <summary>
	/// The finger was lifted: the object is released.
	/// </summary>
	/// <param name="evt">The touch</param>
	public override void OnTouchEnded(TouchEvent evt)
	{
		m_FirstFinger = null;
		NotifyObservers(TouchStates.Released);
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Finds the camera and registers in the touch manager.
	/// </summary>
	protected override void Start()
	{
		m_Camera = m_IsInterface ? CameraManager.Instance.GUICamera : CameraManager.Instance.MainCamera;
		base.Start();
	}

	/// <summary>
	/// Follows the finger holding the object.
	/// </summary>
	protected virtual void Update()
	{
		UpdateFinger();
	}

	/// <summary>
	/// Whether the object may be moved now: it is draggable and a finger holds it.
	/// </summary>
	protected bool IsDraggable()
	{
		return m_IsDraggable && m_FirstFinger != null;
	}
	#endregion

	#region Private Methods
	private void UpdateFinger()
	{
		if (m_FirstFinger != null)
		{
			m_FirstFinger.Position = TouchComponent.ScreenToWorldPoint(m_FirstFinger.Touch.position);
		}
	}
	#endregion
}
