/*
 * Shows two cage animators and plays a bunnies sound effect when the success state begins, and
 * hides the cages again on reset. Each method runs the base behaviour first and then its own
 * steps. On begin, the sound event is dispatched before the cages are switched on.
 */
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;

using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	public class ShrinkTheBunnySuccessState : MicroGameSuccessState
	{
		#region constants and enums
		private const string BUNNIES_SFX = "CYLAVEL_ZtSb_Bunnies";
		#endregion

		#region overrides
		public override void ResetState ()
		{
			base.ResetState ();
			
			// Only the GameObjects are toggled, so the cages stay hidden through every other state
			// of the round. The animators are looked up by name in the micro-game visual on each
			// call.
			m_MicroGameContext.MicroGameVisual.GetAsset<Animator> (VisualNames.LEFT_CAGE_NAME).gameObject.SetActive (false);
			m_MicroGameContext.MicroGameVisual.GetAsset<Animator> (VisualNames.RIGHT_CAGE_NAME).gameObject.SetActive (false);
		}

		public override void OnBegin ()
		{
			base.OnBegin ();
			
			GameEventDispatcher.DispatchEvent (new SFXAudioEvent() {Key = BUNNIES_SFX});
			
			m_MicroGameContext.MicroGameVisual.GetAsset<Animator> (VisualNames.LEFT_CAGE_NAME).gameObject.SetActive (true);
			m_MicroGameContext.MicroGameVisual.GetAsset<Animator> (VisualNames.RIGHT_CAGE_NAME).gameObject.SetActive (true);
		}
		#endregion

		#region private and protected
		#region fields
		#endregion
		
		#region properties
		#endregion
		
		#region methods
		#endregion
		
		#region static class VisualNames
		private static class VisualNames
		{
			public const string LEFT_CAGE_NAME = "LeftCage";
			public const string RIGHT_CAGE_NAME = "RightCage";
		}
		#endregion
		#endregion
	}
}
