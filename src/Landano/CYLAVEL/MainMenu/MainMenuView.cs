/*
 * Runs the main menu view's lifecycle. On load it either starts the comic book reveal for a book
 * passed in the parameters, or plays menu music and runs character unlocking; every focus and
 * open/close step is forwarded to the menu context. Pressing play stops touch input and scrolls
 * the menu to center. Then it plays a fade and a full-screen transition for the micro game the
 * selector picks, and loads the game scene additively. The transition and selector are created
 * once into static fields, kept across scene loads and passed to the game scene as view
 * parameters. Coming back from the game scene, the normal opening waits until that transition has
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.Analytics;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL.MainMenu
{
    public class MainMenuView : View
	{
		public const string VIEW_PARAM_MICRO_GAME_SELECTOR = "MICRO_GAME_SELECTOR";
		public const string VIEW_PARAM_FULL_SCREEN_TRANSITION = "FULL_SCREEN_TRANSITION";

        private const string GAME_SCENE_VIEW_KEY = "GAME_SCENE";

        public const string MAIN_MENU_MUSIC_EVENT_KEY = "MAIN_MENU_MUSIC";
		private const string LEAVING_MAIN_MENU_EVENT_KEY = "LEAVING_MAIN_MENU_EVENT";

		public const string AWARDING_COMIC_BOOK_PARAM_KEY = "AWARDING_COMIC_BOOK";
		public const string COMIC_BOOK_TRANSFORM_DATA_PARAM_KEY = "COMIC_BOOK_TRANSFORM_DATA";

		private const string GO_TO_GAME_SCENE_FLOW_ACTION_KEY = "PLAY";

		private const string MAIN_MENU_SCENE_NAME = "MainMenu";

		/// <summary>
		/// Seconds after reopening from the game scene before the kept transition starts hiding.
		/// </summary>
		private const float HIDE_GAME_SCENE_TRANSITION_DELAY = 0.2f;
		private const float GAME_SCENE_TRANSITION_DURATION = 0.5f;

		[SerializeField]
		private UIButton[] m_PlayButtons;
		[SerializeField]
		private PlayableDirector m_FullScreenFadeTransition;
		[SerializeField]
		private StarCounter m_StarCounter;

		[SerializeField]
		private UIButton m_CollectionScreenButton;

		[SerializeField]
		private CollectionMenuMover m_CollectionMover;
		[SerializeField]
		private CollectionScroller m_CollectionScroller;

		[SerializeField]
		private MainMenuScroller m_MainMenuScroller;

		[SerializeField]
		private MainMenuContext m_MainMenuContext;
		[SerializeField]
		private MainMenuTVController m_MainMenuTVController;

		[SerializeField]
		private CharacterPlacement m_CharacterPlacement;

		[SerializeField]
		private ComicBookRevealController m_ComicBookRevealController;
		[SerializeField]
		private CharacterUnlockingController m_CharacterUnlockingController;

		[Header("Static Prefabs")]
		[SerializeField]
		private FullScreenTransition m_FullScreenTransitionPrefab;
		[SerializeField]
		private MicroGameSelector m_MicroGameSelectorPrefab;

		/// <summary>
		/// Static so one instance outlives each main menu load; created only when missing.
		/// </summary>
		private static FullScreenTransition StaticFullScreenTransition;
		private static MicroGameSelector StaticMicroGameSelector;

		/// <summary>
		/// Cleared right after the reveal starts, so one award plays per load.
		/// </summary>
		private string m_ComicBookToAward;

		/// <summary>
		/// Shared by the leave-to-game and return-from-game flows; each replaces its callback or
		/// the whole timer.
		/// </summary>
		private Timer m_TransitionTimer = new Timer(0f);

		private void Update()
		{
			m_TransitionTimer.Update();
		}

		public override void OnViewLoaded (Dictionary<string,object> parameters)
		{
			base.OnViewLoaded(parameters);

			// Unity's == also reports a destroyed object as null, in which case a fresh instance
			// is made.
			if(StaticFullScreenTransition == null)
			{
				StaticFullScreenTransition = Instantiate(m_FullScreenTransitionPrefab);
			}

			if (StaticMicroGameSelector == null)
			{
				StaticMicroGameSelector = Instantiate(m_MicroGameSelectorPrefab);
			}

			SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = OnBackButtonPressed;

			if (parameters.ContainsKey(AWARDING_COMIC_BOOK_PARAM_KEY) == true)
			{
				m_ComicBookToAward = (string)parameters[AWARDING_COMIC_BOOK_PARAM_KEY];
			}

			// Stays an empty TransformData when no transform is passed.
			TransformData comicBookTransformData = new TransformData();
			
			if(parameters.ContainsKey(COMIC_BOOK_TRANSFORM_DATA_PARAM_KEY) == true)
			{
				comicBookTransformData = (TransformData)parameters[COMIC_BOOK_TRANSFORM_DATA_PARAM_KEY];
			}

			if(string.IsNullOrEmpty(m_ComicBookToAward) == false)
			{
                // Marks the collection as entered from the payoff.
                TelemetrySharedData.m_CollectionEntryPoint = "payoff";

                // The collection is shown at once so the reveal plays over it.
                m_CollectionMover.Show(immediate: true);

				m_MainMenuContext.SetCurrentState(eMainMenuStateId.MAINMENU_COMIC_BOOK_REVEAL_STATE);

				m_ComicBookRevealController.StartComicBookUnlock(m_ComicBookToAward, comicBookTransformData);
				
				m_ComicBookToAward = null;
			}
			else
			{
				GameEventDispatcher.DispatchEvent(new MusicAudioEvent { Key = MAIN_MENU_MUSIC_EVENT_KEY });

				m_ComicBookRevealController.HideComicBookUnlockSequence();
				m_StarCounter.Show();

				//if a new character should show up, play the earn circle of death thing
				if(m_CharacterUnlockingController.TriggerCharacterUnlocking() == false)
				{
					m_MainMenuContext.SetCurrentState(eMainMenuStateId.MAINMENU_CHARTBOOSTS_STATE);
				}
			}

			foreach(UIButton button in m_PlayButtons)
			{
				button.ButtonFiredResponse += OnPlayButtonFired;
			}

			m_CollectionScreenButton.ButtonFiredResponse += OnCollectionScreenTapped;
			
			m_MainMenuContext.OnViewLoaded(parameters);
        }

		public void StartGameSceneTransition()
		{
			// Touch stays off until GoToGameScene turns it back on.
			SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;
			
			// The selector picks from unlocked micro games; the transition shows that pick and
			// whether it is newly selected.
			StaticMicroGameSelector.InitializeSelection(SingletonComponent<ComicBookDataManager>.Instance.MicroGameProvider.GetUnlockedMicroGames());
			StaticFullScreenTransition.ShowMenuToGameTransition(GAME_SCENE_TRANSITION_DURATION,
				StaticMicroGameSelector.NextMicroGameData,
				StaticMicroGameSelector.IsNextMicroGameNewlySelected);

			// Waits the 0.5-second transition plus its intro before switching scene.
			DelayCall.BySeconds(GAME_SCENE_TRANSITION_DURATION + StaticFullScreenTransition.IntroDuration, GoToGameScene);
		}

		protected override void StartFocusGainingSequence()
		{
			base.StartFocusGainingSequence();

			m_ComicBookRevealController.ResetView();

			// Panels are reordered every time focus returns.
			m_CollectionScroller.ReorderPanels();

			m_CharacterUnlockingController.TriggerCharacterUnlocking();

			m_MainMenuContext.OnStartFocusGainingSequence();
		}

		protected override void StartFocusLosingSequence()
		{
			base.StartFocusLosingSequence();

			m_MainMenuContext.OnStartFocusLosingSequence();

			m_ComicBookRevealController.OnFocusLost();
		}

		protected override void OnFocusGain()
		{
			base.OnFocusGain();

			m_MainMenuContext.OnFocusGain();
		}

		protected override void OnFocusLost()
		{
			base.OnFocusLost();

			m_MainMenuContext.OnFocusLost();
		}

		protected override void StartOpeningSequence()
		{
			// A normal opening unless the previous view was the game scene.
			if(SingletonComponent<FlowManager>.Instance.LastActiveViewKey != GAME_SCENE_VIEW_KEY)
			{
				base.StartOpeningSequence();
			}
			else
			{
				// Waits 0.2 seconds, then the hide runs 0.5 seconds, so the base opening starts
				// about 0.7 seconds later.
				m_TransitionTimer = new Timer(HIDE_GAME_SCENE_TRANSITION_DELAY);
				m_TransitionTimer.m_OnDone += OnGameSceneTransitionHideStarted;
				m_TransitionTimer.Start();
			}

			// The context is notified immediately in both cases, even while the base opening is
			// deferred.
			m_MainMenuContext.OnStartOpeningSequence();
		}

		protected override void StartClosingSequence()
		{
			base.StartClosingSequence();

			m_MainMenuContext.OnStartClosingSequence();
		}

		protected override void OnViewOpened()
		{
			base.OnViewOpened();

			m_MainMenuContext.OnViewOpened();
		}

		protected override void OnViewClosed()
		{
			base.OnViewClosed();

			// Cleared so a closed view no longer handles back presses.
			SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = null;

            m_MainMenuContext.OnViewClosed();

			SceneServiceLocator.Release();
		}

		private void OnPlayButtonFired()
		{
            // Touches already in progress are cancelled, then new ones are ignored.
            SingletonComponent<TouchManager>.Instance.CancelAllTouches();

			SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;
			
			// Unsubscribed at once so a second tap cannot start another exit.
			foreach (UIButton button in m_PlayButtons)
			{
				button.ButtonFiredResponse -= OnPlayButtonFired;
			}

			m_MainMenuContext.SetCurrentState(eMainMenuStateId.MAINMENU_LEAVING_STATE);

			TelraTia.MoreApps.MoreAppsManager.Instance.HideMoreAppsButton();

			// The fade waits until the scroll reaches center.
			m_MainMenuScroller.OnScrollDone += FadeToGameScene;
			m_MainMenuScroller.ScrollToCenter();
		}

		private void FadeToGameScene(int ratio)
		{
			// Removed so later scrolls do not trigger another fade.
			m_MainMenuScroller.OnScrollDone -= FadeToGameScene;
			
			m_FullScreenFadeTransition.Play();

			// The game transition starts after the fade's full duration, so leaving takes that
			// duration plus 0.5 seconds plus the intro.
			m_TransitionTimer.m_OnDone = StartGameSceneTransition;
			m_TransitionTimer.Start((float)m_FullScreenFadeTransition.duration);

			// Music fades out alongside the screen fade.
			GameEventDispatcher.DispatchEvent(new MusicAudioEvent { Key = "STOP_MUSIC_EVENT", FadeOnStopMusic = true });

			m_StarCounter.Hide();
		}

		private void GoToGameScene()
		{
			SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;
			
			// Unparented first because DontDestroyOnLoad applies only to root objects.
			StaticMicroGameSelector.transform.parent = null;
			DontDestroyOnLoad(StaticMicroGameSelector.gameObject);

			StaticFullScreenTransition.transform.parent = null;
			DontDestroyOnLoad(StaticFullScreenTransition.gameObject);

			Dictionary<string, object> viewParameters = new Dictionary<string, object>();
			// The game scene reads both kept objects through these keys.
			viewParameters[VIEW_PARAM_MICRO_GAME_SELECTOR] = StaticMicroGameSelector;
			viewParameters[VIEW_PARAM_FULL_SCREEN_TRANSITION] = StaticFullScreenTransition;

			// Loaded additively, keeping this scene loaded.
			SingletonComponent<FlowManager>.Instance.TriggerAction(GO_TO_GAME_SCENE_FLOW_ACTION_KEY, viewParameters, loadingMode: LoadSceneMode.Additive);
        }
        
		private void OnCollectionScreenTapped()
		{
			m_CollectionMover.Show();

			m_MainMenuContext.SetCurrentState(eMainMenuStateId.MAINMENU_COLLECTION_SCREEN_STATE);
		}

		private void OnBackButtonPressed()
		{
			// Back from the main menu exits to the home screen.
			SingletonComponent<FlowManager>.Instance.ExitToHomeScreen();
		}

		private void OnGameSceneTransitionHideStarted()
		{
			// Hides the transition object kept from the trip to the game scene.
			StaticFullScreenTransition.HideTransition(GAME_SCENE_TRANSITION_DURATION);

			m_TransitionTimer = new Timer(GAME_SCENE_TRANSITION_DURATION);
			m_TransitionTimer.m_OnDone += OnGameSceneTransitionHideFinished;
			m_TransitionTimer.Start();
		}

		private void OnGameSceneTransitionHideFinished()
		{
			// Calls the base version directly, skipping this override's game-scene check.
			base.StartOpeningSequence();
		}
	}
}
