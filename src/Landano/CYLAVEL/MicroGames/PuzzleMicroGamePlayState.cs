/*
 * Play state for the puzzle micro-game. It starts the pieces controller and the hand hint on
 * begin, tells the controller when the game ends, and lets outside code report success or failure.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Landano.CYLAVEL.MicroGames
{
	public class PuzzleMicroGamePlayState : MicroGamePlayState
	{
		[SerializeField]
		private PuzzleMicroGamePiecesController m_Controller;

		protected override float StateDuration
		{
		get
		{
				// When a difficulty table is assigned, the context's difficulty indexes its Time
				// array. Otherwise the base duration is used.
				if (m_Controller.PuzzleDifficulty != null)
					return m_Controller.PuzzleDifficulty.Time[m_MicroGameContext.Difficulty];

				return base.StateDuration;
			}
		}

		public void TriggerSuccess()
		{
			OnMicroGameSucceeded();
		}

		public void TriggerFail()
		{
			OnMicroGameFailed();
		}

		public override void OnBegin()
		{
			base.OnBegin();
			m_Controller.StartMicroGame();
			m_MicroGameContext.StartHandHint();
		}

		public override void OnEnd()
		{
			base.OnEnd();
			m_Controller.MicroGameEnded();
		}

	}
}
