using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
    public class MainMenuBatgirlAnouncementState : MainMenuState
    {
        [SerializeField]
        private AnouncementSystem.AnouncementSequencePlayer m_Player;

        /// <summary>
        /// Called when this state ID is to become the active state.
        /// </summary>
        public override void OnBegin()
        {
            // The more-apps button is hidden before the base OnBegin so it is not visible during
            // the announcement.
            TelraTia.MoreApps.MoreAppsManager.Instance.HideMoreAppsButtonImmediately(true);

            base.OnBegin();
            // The UI stays hidden through the announcement; the interactive state is expected to
            // show it again.
            m_MainMenuContext.HideUI();
        }

        /// <summary>
        /// Returns the state ID for the state that will be signaled to start following this one being the current state.
        /// </summary>
        public override string GetNextStateId()
        {
            return eMainMenuStateId.MAINMENU_INTERACTIVE_STATE;
        }
    }
}
