using UnityEngine;

/// <summary>
/// Answers questions about the device the game runs on: its screen, its power, and whether it is one of the studio's
/// own devices.
/// </summary>
public class HardwareManager : Singleton<HardwareManager>
{
	#region Constants
	/// <summary>
	/// The shorter side, in pixels, of a screen of four times the pixels of the 1024 by 768 reference (twice each side).
	/// </summary>
	private const int FOUR_TIMES_RESOLUTION_SHORT_SIDE = 1536;

	/// <summary>
	/// The most memory, in megabytes, that a low-end device has.
	/// </summary>
	private const int LOW_END_MEMORY_SIZE = 1024;
	#endregion

	#region Public properties
	/// <summary>
	/// The screen's longer side over its shorter side, e.g. 1.33 for a 4:3 tablet and about 2.17 for a tall phone.
	/// </summary>
	public float ScreenRatio
	{
		get
		{
			return (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
		}
	}

	/// <summary>
	/// Whether this is one of the studio's own devices, which run development builds.
	/// </summary>
	public bool IsInternalDevice
	{
		get
		{
			return Debug.isDebugBuild;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Whether the screen has four times the pixels of the reference resolution, so that a finger travels twice as many
	/// pixels for the same distance.
	/// </summary>
	/// <returns>True on such a screen</returns>
	public bool IsRunning4xResolution()
	{
		return Mathf.Min(Screen.width, Screen.height) >= FOUR_TIMES_RESOLUTION_SHORT_SIDE;
	}

	/// <summary>
	/// Whether the device has little memory, so that heavy content is given more time or left out.
	/// </summary>
	/// <returns>True on a low-end device</returns>
	public bool IsLowEndDevice()
	{
		return SystemInfo.systemMemorySize <= LOW_END_MEMORY_SIZE;
	}
	#endregion
}
