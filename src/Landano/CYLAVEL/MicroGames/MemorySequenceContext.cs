using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The context of a memory micro game with sequence: each new play has its controller draw a sequence from the
	/// game's entry (MicroGameConfigKey) of the memory configurations, at the difficulty.
	/// </summary>
	public abstract class MemorySequenceContext : MicroGameContext
	{
		#region Vars
		[SerializeField]
		protected MemorySequenceController m_Controller;
		#endregion

		#region Public properties
		/// <summary>
		/// The game's entry in the memory configurations.
		/// </summary>
		public abstract string MicroGameConfigKey { get; }

		/// <summary>
		/// The instructions show while the sequence is learnt.
		/// </summary>
		public override float InstructionDuration
		{
			get { return Singleton<ConfigLoader>.Instance.MemoryNoSequenceConfiguration[MicroGameConfigKey].TimeToLearn[m_Difficulty]; }
		}
		#endregion

		#region Public Methods
		public override void ResetMicroGame()
		{
			base.ResetMicroGame();

			m_Controller.SeedRandom(m_Random);
			m_Controller.Initialize(m_MicroGameVisual, MicroGameConfigKey, m_Difficulty);
		}

		public override void ReleaseMicroGame()
		{
			base.ReleaseMicroGame();
			m_Controller.SetButtonsEnable(false);
		}
		#endregion
	}
}
