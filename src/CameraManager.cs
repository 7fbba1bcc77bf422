using UnityEngine;

/// <summary>
/// Holds the scene's two cameras: the main camera, which sees the game's world, and the GUI camera, which sees the
/// interface over it.
/// </summary>
public class CameraManager : SingletonComponent<CameraManager>
{
	#region Vars
	/// <summary>
	/// The camera that sees the game's world.
	/// </summary>
	[SerializeField]
	private Camera m_MainCamera;

	/// <summary>
	/// The camera that sees the interface.
	/// </summary>
	[SerializeField]
	private Camera m_GUICamera;
	#endregion

	#region Public properties
	/// <summary>
	/// The camera that sees the game's world.
	/// </summary>
	public Camera MainCamera
	{
		get
		{
			return m_MainCamera;
		}
	}

	/// <summary>
	/// The camera that sees the interface.
	/// </summary>
	public Camera GUICamera
	{
		get
		{
			return m_GUICamera;
		}
	}
	#endregion
}
