// Part of the stand-in for the Unity engine: phases of a finger touch.
namespace UnityEngine
{
	/// <summary>Describes the phase of a finger touch.</summary>
	public enum TouchPhase
	{
		/// <summary>A finger touched the screen.</summary>
		Began = 0,

		/// <summary>A finger moved on the screen.</summary>
		Moved = 1,

		/// <summary>A finger is touching the screen but hasn't moved.</summary>
		Stationary = 2,

		/// <summary>A finger was lifted from the screen.</summary>
		Ended = 3,

		/// <summary>The system cancelled tracking for the touch.</summary>
		Canceled = 4
	}
}
