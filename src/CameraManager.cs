using UnityEngine;

/// <summary>
/// Holds the scene's cameras for the scripts that need them.
/// </summary>
public class CameraManager : SingletonComponent<CameraManager>
{
	#region Vars
	[SerializeField]
	private Camera m_MainCamera;
	#endregion

	#region Public properties
	/// <summary>
	/// The camera that shows the game world.
	/// </summary>
	public Camera MainCamera
	{
		get
		{
			return m_MainCamera;
		}
	}
	#endregion
}
