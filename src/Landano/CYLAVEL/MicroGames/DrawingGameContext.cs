using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The context of a drawing micro game: each reset hands its controller the game's visual and difficulty, and the
	/// play state reads its tuning under the controller's key.
	/// </summary>
	public class DrawingGameContext : MicroGameContext
	{
		#region Vars
		[SerializeField]
		private DrawingGameController m_Controller;
		#endregion

		#region Public properties
		/// <summary>
		/// The game's entry in the drawing configuration: the controller's.
		/// </summary>
		public string MicroGameConfigKey
		{
			get { return m_Controller.MicroGameConfigKey; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets the controller up for a new play, then resets the states.
		/// </summary>
		public override void ResetMicroGame()
		{
			m_Controller.Initialize(this, m_MicroGameVisual, m_Difficulty);

			base.ResetMicroGame();
		}
		#endregion
	}
}
