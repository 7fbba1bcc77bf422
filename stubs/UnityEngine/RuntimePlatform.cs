// Part of the stand-in for the Unity engine: platforms the player can run on (Unity's values).
namespace UnityEngine
{
	/// <summary>The platform application is running on.</summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17,
		tvOS = 31
	}
}
