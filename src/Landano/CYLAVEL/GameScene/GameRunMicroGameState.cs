using UnityEngine;

namespace Landano.CYLAVEL.GameScene
{
	/// <summary>
	/// A micro game is played: it starts, its instructions show for the time it asks, and the state ends when the
	/// game reports it is over.
	/// </summary>
	public class GameRunMicroGameState : GameRunState
	{
		#region Vars
		/// <summary>
		/// Shows the micro game's instructions, from its data's intro key.
		/// </summary>
		[SerializeField]
		private LocalizedText m_InstructionText;
		#endregion

		#region Protected properties
		protected override eGameRunStateId Id
		{
			get { return eGameRunStateId.MICROGAME_STATE; }
		}
		#endregion

		#region Public Methods
		public override void OnBegin()
		{
			base.OnBegin();

			m_RunContext.CurrentMicroGame.StartMicroGame();

			ShowInstructionText();
			// A negative duration leaves the instructions to the game to hide.
			float instructionDuration = m_RunContext.CurrentMicroGame.InstructionDuration;
			if (instructionDuration >= 0f)
			{
				After(instructionDuration, HideInstructionText);
			}
		}

		public override void OnEnd()
		{
			base.OnEnd();
			HideInstructionText();
		}

		public override string GetNextStateId()
		{
			return eGameRunStateId.TRANSITION_STATE;
		}

		public void ShowInstructionText()
		{
			m_InstructionText.gameObject.SetActive(true);
			m_InstructionText.SetKey(m_RunContext.CurrentMicroGameData.IntroLocKey);
		}

		public void HideInstructionText()
		{
			m_InstructionText.gameObject.SetActive(false);
		}
		#endregion
	}
}
