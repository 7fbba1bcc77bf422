// Part of the stand-in for the Unity engine: the state of one finger touch.
namespace UnityEngine
{
	/// <summary>Describes a finger touching the screen.</summary>
	public struct Touch
	{
		#region Properties

		/// <summary>Unique index of the touch.</summary>
		public int fingerId { get; set; }

		/// <summary>Position of the touch in pixels.</summary>
		public Vector2 position { get; set; }

		/// <summary>First position of the touch in pixels.</summary>
		public Vector2 rawPosition { get; set; }

		/// <summary>Position change since the last frame.</summary>
		public Vector2 deltaPosition { get; set; }

		/// <summary>Time since the last change, in seconds.</summary>
		public float deltaTime { get; set; }

		/// <summary>Number of taps.</summary>
		public int tapCount { get; set; }

		/// <summary>Phase of the touch.</summary>
		public TouchPhase phase { get; set; }

		/// <summary>Pressure (1 when unknown).</summary>
		public float pressure { get; set; }

		#endregion
	}
}
