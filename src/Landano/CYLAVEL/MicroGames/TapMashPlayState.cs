/*
 * Play state for tap-mash micro games that hands its lifecycle to a TapMashController. Reset
 * initializes the controller with the context's visual, random source, difficulty and this state's
 * success handler. Begin starts the run and the hand hint. Each update passes the state timer's
 * ratio and elapsed time. Failure and release are forwarded after the base handling.
 */
using TelraTia;
using TelraTia.SeededRandom;

using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;

using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	public class TapMashPlayState : MicroGamePlayState
	{
		#region constants and enums
		#endregion
		
		#region serialized Unity Inspector fields
		[SerializeField]
		protected TapMashController				m_Controller;
		
		[SerializeField]
		protected Transform						m_HandHintAnchor;


		#endregion
		#region private and protected
		#region fields
		#endregion
		#region properties
		protected override float StateDuration 
		{
			get
			{
				// Uses the same config and key as the controller, so the timer length matches the
				// duration the controller divided by the tap count.
				return Singleton<ConfigLoader>.Instance.TapMashConfig.GetStateDuration (m_MicroGameContext.Difficulty, m_Controller.ConfigKey);
			}
		}
		#endregion
		#region methods
		#endregion
		#endregion
		#region public
		#region methods
		#endregion
		#endregion
		#region overrides
		public override void ResetState()
		{
			base.ResetState();

			m_Controller.Initialize (m_MicroGameContext, m_MicroGameContext.MicroGameVisual, m_MicroGameContext.Random, m_MicroGameContext.Difficulty, OnMicroGameSucceeded);
			
			
		}

		public override void ReleaseState()
		{
			base.ReleaseState();
			
			m_Controller.Release ();
		}

		public override void OnBegin()
		{
			base.OnBegin();
		
			m_Controller.StartRun ();

			// The hint starts at the anchor's position, with a zero vector as the second argument.
			m_MicroGameContext.StartHandHint (m_HandHintAnchor.transform.position, Vector3.zero);
		}
		
		public override void UpdateState ()
		{
			base.UpdateState ();
			
			m_Controller.UpdateProgress (m_StateTimer.Ratio, m_StateTimer.TimeSpent);
		}

		protected override void OnMicroGameFailed ()
		{
			base.OnMicroGameFailed ();
			
			m_Controller.OnFailed ();
		}
		
		#endregion
	}
}
