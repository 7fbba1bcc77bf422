using UnityEngine;

/// <summary>
/// Watches whether the internet can be reached, from the device's reachability, and tells the registered callbacks
/// each time that changes.
/// </summary>
public class LandanoInternetReachability : SingletonComponent<LandanoInternetReachability>
{
	#region Delegates
	/// <summary>
	/// Called when the reachability changes.
	/// </summary>
	/// <param name="isReachable">Whether the internet can now be reached</param>
	public delegate void OnReacheabiltyChanged(bool isReachable);
	#endregion

	#region Vars
	/// <summary>
	/// Whether the internet could be reached at the last check.
	/// </summary>
	private bool m_IsInternetReachable;

	/// <summary>
	/// The registered callbacks.
	/// </summary>
	private OnReacheabiltyChanged m_OnReacheabiltyChanged;
	#endregion

	#region Public properties
	/// <summary>
	/// Whether the internet could be reached at the last check (made when the instance is created, then each frame).
	/// </summary>
	public bool IsInternetReachable
	{
		get
		{
			return m_IsInternetReachable;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Registers a callback, called on each change of reachability from now on.
	/// </summary>
	/// <param name="callback">The callback</param>
	public void RegisterCallback(OnReacheabiltyChanged callback)
	{
		m_OnReacheabiltyChanged += callback;
	}

	/// <summary>
	/// Unregisters a callback.
	/// </summary>
	/// <param name="callback">The callback</param>
	public void UnRegisterCallback(OnReacheabiltyChanged callback)
	{
		m_OnReacheabiltyChanged -= callback;
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Reads the reachability for the first time.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		m_IsInternetReachable = ReadReachability();
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Reads the reachability and calls the callbacks when it changed.
	/// </summary>
	private void Update()
	{
		bool isReachable = ReadReachability();
		if(isReachable != m_IsInternetReachable)
		{
			m_IsInternetReachable = isReachable;
			if(m_OnReacheabiltyChanged != null)
			{
				m_OnReacheabiltyChanged(isReachable);
			}
		}
	}

	/// <summary>
	/// Whether the device reports a network, by carrier or by local area.
	/// </summary>
	/// <returns>True when the internet can be reached</returns>
	private static bool ReadReachability()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
	#endregion
}
