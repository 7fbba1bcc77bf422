using Landano.Advertisements;

namespace Landano.CYLAVEL.MainMenu
{
    public class MainMenuChartboostsState : MainMenuState
    {
        /// <summary>
        /// Static, so the value lasts for the whole app launch across every instance of this state.
        /// </summary>
        private static bool m_IsNewLaunch = true;

        /// <summary>
        /// Called when this state ID is to become the active state.
        /// </summary>
        public override void OnBegin()
        {
            base.OnBegin();

            //NOTE : Since the app goes to the background after a Chartboost ad is played,
            //       if we call again in this state in the same launch of the app, the ad won't be
            //       displayed since we are in the background.
            if (m_IsNewLaunch)
            {
                // The "Launch" location is used only the first time this state runs in a launch;
                // every later run uses "MainMenu".
                AdvertisementHelper.ShowInterstitial("Launch", 0, string.Empty);
                m_IsNewLaunch = false;
            }
            else
            {
                AdvertisementHelper.ShowInterstitial("MainMenu", 0, string.Empty);
            }
            // Finishes right after requesting the ad without waiting for it to close.
            IsDone = true;
        }

        /// <summary>
        /// Returns the state ID for the state that will be signaled to start following this one being the current state.
        /// </summary>
        public override string GetNextStateId()
        {
            return eMainMenuStateId.MAINMENU_RATE_THIS_APP_STATE;
        }
    }
}
