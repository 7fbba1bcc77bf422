/*
 * Sent when a line is shown; invoking TriggerNextLineAction advances the sequence, which
 * non-automatic lines depend on.
 */
using Landano.CYLAVEL.GameEvents;
using System;

namespace Landano.CYLAVEL.AnouncementSystem
{
	public class AnouncementLinePlayedEvent : BaseGameEvent
	{
		public Action TriggerNextLineAction { get; set; }
		public float LineDuration { get; set; }
		public float TotalSequenceDuration { get; set; }
	}
}
