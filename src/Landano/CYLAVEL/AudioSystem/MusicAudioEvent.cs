using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.AudioSystem
{
	/// <summary>
	/// Asks the AudioManager to play the music of the key instead of the current one, or, with the stop key, to stop
	/// the music.
	/// </summary>
	public class MusicAudioEvent : BaseGameEvent
	{
		#region Public properties
		/// <summary>
		/// With the stop key: fade the music out rather than cut it.
		/// </summary>
		public bool FadeOnStopMusic { get; set; }

		/// <summary>
		/// Have the AudioManager answer with a <see cref="PlaybackDurationEvent"/> giving the music's length.
		/// </summary>
		public bool SendDurationCallback { get; set; }
		#endregion
	}
}
