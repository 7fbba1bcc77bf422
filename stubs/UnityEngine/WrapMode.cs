// Part of the stand-in for the Unity engine: time wrap modes.
namespace UnityEngine
{
	/// <summary>
	/// Determines how time is treated outside of the keyframed range of an animation or curve.
	/// </summary>
	public enum WrapMode
	{
		/// <summary>When time reaches the end, the animation stops (for curves: clamps).</summary>
		Once = 1,

		/// <summary>When time reaches the end, it continues at the beginning.</summary>
		Loop = 2,

		/// <summary>When time reaches the end, it ping-pongs back between beginning and end.</summary>
		PingPong = 4,

		/// <summary>Reads the default repeat mode set higher up.</summary>
		Default = 0,

		/// <summary>Plays back the animation; at the end it keeps sampling the last frame forever.</summary>
		ClampForever = 8,

		/// <summary>Same as Once.</summary>
		Clamp = 1,
	}
}
