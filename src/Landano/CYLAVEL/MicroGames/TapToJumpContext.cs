/*
 * Micro-game context for tap-to-jump games that owns the jump controller. On reset it initializes
 * the controller before the base reset. It passes the play state's jump-failed handler and its own
 * jump callback. It exposes the configured speed for the controller's key at the current
 * difficulty.
 */
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;

using TelraTia;
using TelraTia.LandanoAnimations;
using TelraTia.SeededRandom;

using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	public class TapToJumpContext : MicroGameContext
	{
		#region constants and enums
		public const string ENEMY_ANIMATOR_NAME = "EnemyAnimator";
		#endregion
		
		#region serialized Unity Inspector fields
		[SerializeField]
		protected TapToJumpController		m_Controller;

		[SerializeField]
		protected Transform					m_HandHintLocation;
		#endregion
		
		#region public

		#region properties
		public TapToJumpController Controller
		{
			get
			{
				return m_Controller;
			}
		}

		public float Speed
		{
			get
			{
		        return Singleton<ConfigLoader>.Instance.TapToJumpConfig.GetSpeed (Difficulty, m_Controller.ConfigKey);
			}
		}
		#endregion
		#region methods
		#endregion
		#endregion
		
		#region overrides
		public override void ResetMicroGame ()
		{
			// The play state is cast to TapToJumpPlayState to pass its OnJumpFailed, so the
			// registered PLAY_STATE must be that type.
			m_Controller.Initialize (m_MicroGameVisual, m_Random, Difficulty, ((TapToJumpPlayState) GetState(eMicroGameStateId.PLAY_STATE)).OnJumpFailed, OnJump);
			
			base.ResetMicroGame ();
		}

		public override void ReleaseMicroGame()
		{
			base.ReleaseMicroGame ();
			m_Controller.Release ();
		}
		
		protected void OnJump(bool success)
		{
			// Only a successful jump ends the hand hint and marks it succeeded; a failed jump
			// leaves the hint as it is.
			if(success)
			{
				StopHandHint ();
				SucceedHint ();
			}
		}
		
		protected override void SetUpHandHint ()
		{
			// The hint start location is set before the base setup runs.
			m_HintStartLocation = m_HandHintLocation.position;
			base.SetUpHandHint ();
		}
		
		#endregion

	}
}
