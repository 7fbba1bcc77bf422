/*
 * Pause panel for the game scene. Awake refreshes the localized texts, gets the GameRunContext
 * from the scene service locator, routes the back button to pause and hooks up the button events.
 * Pausing only works while the run is in GameRunMicroGameState. It freezes Time.timeScale, pauses
 * looping sound effects, counts the pause for telemetry, shows the panel and routes the back
 * button to resume, and resuming undoes each step. Returning to the app opens the menu through the
 * same pause path. Quitting restores time and asks the flow manager to go to the main menu.
 */
using Landano.CYLAVEL.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Landano.CYLAVEL.GameScene
{
    public class PauseMenu : TimelineUIPanel
    {
        [SerializeField]
        private UIButton m_PauseButton;
        [SerializeField]
        private UIButton m_ResumeButton;
        [SerializeField]
        private LocalizedText[] m_LocalizedTexts;
        [SerializeField]
        private PulseHint m_ResumeButtonPulse;
        
        /// <summary>
        /// Looked up in Awake; its CurrentState decides whether pausing is allowed.
        /// </summary>
        GameRunContext m_GameRunContext;

        #region Monobehaviour
        
        protected override void Awake()
        {
            foreach (var text in m_LocalizedTexts)
            {
                text.RefreshText();
            }

            base.Awake();

            m_GameRunContext = Landano.CYLAVEL.Common.SceneServiceLocator.Instance.GetService<GameRunContext>();
            // From here on, the back button pauses; pausing, resuming and game over swap or clear
            // this handler.
            SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = OnPauseButtonFired;

            m_PauseButton.ButtonFiredResponse += OnPauseButtonFired;
            m_ResumeButton.ButtonFiredResponse += OnResumeButtonFired;
            m_ResumeButton.ButtonDownResponse += OnResumeButtonDown;
            m_ResumeButton.ButtonUpResponse += OnResumeButtonUp;
        }

        void OnDestroy()
        {
            m_GameRunContext = null;

            m_PauseButton.ButtonFiredResponse -= OnPauseButtonFired;
            m_ResumeButton.ButtonFiredResponse -= OnResumeButtonFired;
        }

        /// <summary>
        /// Unity passes false when the app comes back from suspension, so the player returns to a
        /// paused game if a microgame was running.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (paused == false) // Game was resumed
                OnPauseButtonFired();
        }

        /// <summary>
        /// Regaining focus counts as resuming and opens the menu; losing focus does nothing.
        /// </summary>
        protected void OnApplicationFocus(bool isFocused)
        {
            OnApplicationPause(!isFocused);
        }

        #endregion

        #region External

        public void OnQuitButtonFired()
        {
            SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = null;
            // Pausing set the time scale to 0, so it is restored before leaving the scene.
            Time.timeScale = 1f;

            m_GameRunContext.OnQuit();

            SingletonComponent<FlowManager>.Instance.TriggerAction("GO_TO_MAIN_MENU", null, null, LoadSceneMode.Additive);
        }

        public void OnGameOver()
        {
            // Clears the handler, so the back button no longer pauses after the run ends.
            SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = null;
        }

        #endregion

        #region Internals

        private void OnPauseButtonFired()
        {
            // The null check also covers calls after OnDestroy, which clears the context.
            if (m_GameRunContext != null && m_GameRunContext.CurrentState is GameRunMicroGameState)
            {
                SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = OnResumeButtonFired;

                m_ResumeButtonPulse.TurnOn(false);
                // A scale of 0 stops scaled time, so gameplay driven by Time.deltaTime freezes
                // while the menu is shown.
                Time.timeScale = 0f;
                
                Landano.CYLAVEL.Common.TelemetrySharedData.m_NumberOfPauses++;

                AudioManager.Instance.PauseAllLoopingSFX();
                
                Show(-1f);
            }
        }

        private void OnResumeButtonFired()
        {
            // Routes the back button to pause again.
            SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = OnPauseButtonFired;
            
            m_ResumeButtonPulse.TurnOff();
            Time.timeScale = 1f;

            AudioManager.Instance.ResumeAllLoopingSFX();

            Hide(0f);
        }

        /// <summary>
        /// The pulse stops while the resume button is held and starts again when it is released.
        /// </summary>
        private void OnResumeButtonDown()
        {
            m_ResumeButtonPulse.TurnOff();
        }

        private void OnResumeButtonUp()
        {
            m_ResumeButtonPulse.TurnOn(false);
        }

        #endregion
    }
}
