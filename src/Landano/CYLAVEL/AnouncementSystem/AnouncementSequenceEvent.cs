/*
 * Sent as a sequence starts, with the asset name as Key and the summed line durations.
 */
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.AnouncementSystem
{
	public class AnouncementSequenceEvent : BaseGameEvent
	{
		public float TotalSequenceDuration { get; set; }
	}
}
