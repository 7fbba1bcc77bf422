/*
 * Runs the main menu's interactive phase. On begin it shows the more-apps button unless the
 * context UI is hidden, then tries each announcement in turn and shows the menu UI only when none
 * of them starts. ShowUI and HideUI add the TV turn-on and turn-off transitions and the more-apps
 * button to the base panel handling. m_IsUIShown lets OnFocusGain restore the button. When an
 * announcement finishes, this same state is set as current again.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.AnouncementSystem;
using UnityEngine;
using TelraTia.MoreApps;


namespace Landano.CYLAVEL.MainMenu
{
    /// <summary>
    /// Main menu interactive state.
    /// </summary>
    public class MainMenuInteractiveState : MainMenuState
	{
        /// <summary>
        /// Returns true when it started an announcement.
        /// </summary>
        private delegate bool AnouncementFunction();

        [SerializeField]
        protected MainMenuTVController m_TVController;
        private AnouncementTriggering m_AnouncementTriggering;
        /// <summary>
        /// Built once on first use; list order is priority, since the first function that returns
        /// true stops the loop.
        /// </summary>
        private List<AnouncementFunction> m_AnouncementsList;
        /// <summary>
        /// Tracks the last ShowUI or HideUI call, so OnFocusGain restores the more-apps button only
        /// while the UI is shown.
        /// </summary>
        private bool m_IsUIShown;

        // Methods

        public override void OnBegin()
        {
            base.OnBegin();

            if (!m_MainMenuContext.UIHidden)
            {
                MoreAppsManager.Instance.ShowMoreAppsButton("MainMenu", null, m_MainMenuContext.transform);
            }

            ShowAnouncements();
        }

        public override void ShowUI()
        {
            base.ShowUI();
            m_IsUIShown = true;

            m_TVController.PlayTurnOnTransition(false);

            MoreAppsManager.Instance.ShowMoreAppsButton("MainMenu", null, m_MainMenuContext.transform);
        }

        public override void HideUI()
        {
            base.HideUI();
            m_IsUIShown = false;

            m_TVController.PlayTurnOffTransition(false);

            MoreAppsManager.Instance.HideMoreAppsButton();
        }

        public override void OnFocusGain()
        {
            if(m_IsUIShown)
            {
                MoreAppsManager.Instance.ShowMoreAppsButton("MainMenu", null, m_MainMenuContext.transform);
            }
            base.OnFocusGain();
        }

        // Private Methods

        private void ShowAnouncements()
        {
            if (m_AnouncementTriggering == null)
            {
                m_AnouncementTriggering = AnouncementTriggering.Instance;
            }

            if (m_AnouncementsList == null)
            {
                m_AnouncementsList = new List<AnouncementFunction>()
                {
                    () => m_AnouncementTriggering.FinishedGame(OnAnouncementFinished)
                };
            }

            bool isShowingAnouncement = false;
            // Announcements are tried in list order, and the loop stops at the first one that
            // starts.
            foreach(AnouncementFunction anouncementFunction in m_AnouncementsList)
            {
                isShowingAnouncement = anouncementFunction.Invoke();
                if (isShowingAnouncement)
                    break;
            }
            // While an announcement plays the UI stays hidden; OnAnouncementFinished later sets
            // this state as current again.
            if(!isShowingAnouncement)
            {
                m_MainMenuContext.ShowUI();
            }
        }

        private void OnAnouncementFinished()
        {
            m_MainMenuContext.SetCurrentState( (string)eMainMenuStateId.MAINMENU_INTERACTIVE_STATE );
        }
    }
}
