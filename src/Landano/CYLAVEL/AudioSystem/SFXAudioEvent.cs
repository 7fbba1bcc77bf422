using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.AudioSystem
{
	/// <summary>
	/// Asks the AudioManager to play the sound effect of the key, or, with a stop key, to stop the effect named by
	/// <see cref="SFXToCancel"/>.
	/// </summary>
	public class SFXAudioEvent : BaseGameEvent
	{
		#region Public properties
		/// <summary>
		/// The key of the effect a stop event stops.
		/// </summary>
		public string SFXToCancel { get; set; }
		#endregion
	}
}
