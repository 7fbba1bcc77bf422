using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.AudioSystem
{
	/// <summary>
	/// The AudioManager's answer to a music event that asked for it: the length of the music of the key.
	/// </summary>
	public class PlaybackDurationEvent : BaseGameEvent
	{
		#region Public properties
		/// <summary>
		/// The length of the music, in seconds.
		/// </summary>
		public float Duration { get; set; }
		#endregion
	}
}
