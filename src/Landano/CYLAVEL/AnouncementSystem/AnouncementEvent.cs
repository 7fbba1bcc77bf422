/*
 * Carries a request to the announcement player: Key names the sequence asset to load, and the
 * flags set hiding, touch blocking and a completion callback.
 */
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MainMenu;
using System;
using UnityEngine;

namespace Landano.CYLAVEL.AnouncementSystem
{
	public class AnouncementEvent : BaseGameEvent
	{
		public Action OnFinished { get; set; }
		public eMainMenuStateId TargetContextState { get; set; }
		public bool HideCrateStateBubbles { get; set; }
		public bool HideCurrentAnouncement { get; set; }
		public bool DisableOtherTouches { get; set; }
	}
}
