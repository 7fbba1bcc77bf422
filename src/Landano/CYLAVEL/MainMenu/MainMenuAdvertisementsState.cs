namespace Landano.CYLAVEL.MainMenu
{
    public class MainMenuAdvertisementsState : MainMenuState
    {
        /// <summary>
        /// Called when this state ID is to become the active state.
        /// </summary>
        public override void OnBegin()
        {
            // This state has no content of its own and finishes at once.
            base.OnBegin();

            DCDebudge.Log("Welcome to the Advertisement state !");
            IsDone = true;
        }

        /// <summary>
        /// Returns the state ID for the state that will be signaled to start following this one being the current state.
        /// </summary>
        public override string GetNextStateId()
        {
            // Flow continues to the onboarding state after this one.
            return eMainMenuStateId.MAINMENU_ONBOARDING_STATE;
        }
    }
}
