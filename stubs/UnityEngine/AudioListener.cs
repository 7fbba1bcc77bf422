// Part of the stand-in for the Unity engine: what hears the sounds (its master volume; nothing is heard).
namespace UnityEngine
{
	/// <summary>
	/// The listener of the sounds: the master volume of the game.
	/// </summary>
	public class AudioListener : Behaviour
	{
		#region Properties

		/// <summary>The master volume, 0 to 1.</summary>
		public static float volume { get; set; } = 1f;

		#endregion
	}
}
