// Part of the stand-in for the Unity engine: screen orientations (Unity's values).
namespace UnityEngine
{
	/// <summary>Describes physical orientation of the device as determined by the OS.</summary>
	public enum ScreenOrientation
	{
		/// <summary>Portrait orientation.</summary>
		Portrait = 1,

		/// <summary>Portrait orientation, upside down.</summary>
		PortraitUpsideDown = 2,

		/// <summary>Landscape orientation, counter-clockwise from portrait.</summary>
		LandscapeLeft = 3,

		/// <summary>Landscape orientation, clockwise from portrait.</summary>
		LandscapeRight = 4,

		/// <summary>Auto-rotation enabled.</summary>
		AutoRotation = 5
	}
}
