using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.AudioSystem
{
	/// <summary>
	/// Asks the AudioManager to play the voice line of the key.
	/// </summary>
	public class VOAudioEvent : BaseGameEvent
	{
	}
}
