using System.Collections.Generic;
using Landano.CYLAVEL.ComicBookSystem;
using UnityEngine.SceneManagement;

namespace Landano.CYLAVEL.GameScene
{
	/// <summary>
	/// No life is left: the stars earned are saved, the comic book progress is saved and an earned comic unlocked, the
	/// final payoff covers the screen, and the flow goes back to the main menu, which reveals that comic.
	/// </summary>
	public class GameRunGameOverState : GameRunState
	{
		#region Constants
		private const string GO_TO_MAIN_MENU_ACTION = "GO_TO_MAIN_MENU";
		/// <summary>
		/// The main menu's parameter of the comic book to reveal.
		/// </summary>
		private const string AWARDING_COMIC_BOOK_PARAM_KEY = "AWARDING_COMIC_BOOK";
		/// <summary>
		/// Seconds the final payoff takes to cover the screen.
		/// </summary>
		private const float FINAL_PAYOFF_DURATION = 0.5f;
		#endregion

		#region Protected properties
		protected override eGameRunStateId Id
		{
			get { return eGameRunStateId.GAME_OVER_STATE; }
		}
		#endregion

		#region Public Methods
		public override void OnBegin()
		{
			base.OnBegin();

			m_RunContext.Progression.OnGameOver();
			m_RunContext.PauseMenu.OnGameOver();
			m_RunContext.Selector.Release();

			m_RunContext.Transition.ShowFinalPayoffTransition();
			After(FINAL_PAYOFF_DURATION, GoToMainMenu);
		}
		#endregion

		#region Private Methods
		private void GoToMainMenu()
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();

			ComicBookDataManager comicBooks = ComicBookDataManager.Instance;
			comicBooks.SaveRunProgress();
			if (comicBooks.NumberOfComicBooksToAward > 0)
			{
				parameters[AWARDING_COMIC_BOOK_PARAM_KEY] = comicBooks.GetNextGameToUnlock(false);
				comicBooks.UnlockNextComicBook();
			}

			Finish(null);
			SingletonComponent<FlowManager>.Instance.TriggerAction(GO_TO_MAIN_MENU_ACTION, parameters, null, LoadSceneMode.Additive);
		}
		#endregion
	}
}
