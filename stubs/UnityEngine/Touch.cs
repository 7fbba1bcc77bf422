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

		/// <summary>Time since the last change, in seconds.</summary>
		public float deltaTime { get; set; }

		/// <summary>Phase of the touch.</summary>
		public TouchPhase phase { get; set; }

		#endregion
	}
}
