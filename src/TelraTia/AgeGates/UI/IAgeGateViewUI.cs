namespace TelraTia.AgeGates.UI
{
    using System;

    /// <summary>
    /// Interface to provide a way for the AgeGateView (controller) to talk to the PrefabOwner (view).
    /// </summary>
    public interface IAgeGateViewUI
    {
        /// <summary>
        /// Sets up the method that will be called when the close button is clicked.
        /// </summary>
        Action CloseButtonAction { get; set; }


        /// <summary>
        /// Shows and hides the challenge message view.
        /// </summary>
        bool ShowChallengeMessage { get; set; }


        /// <summary>
        /// Shows and hides the close button (top right).
        /// </summary>
        bool ShowCloseButton { get; set; }


        /// <summary>
        /// Shows and hides the leaving app disclaimer.
        /// </summary>
        bool ShowLeavingAppDisclaimer { get; set; }


        /// <summary>
        /// Determines whether the large background close button behind the window is enabled or not
        /// </summary>
        bool FullScreenCloseButtonEnabled { get; set; }


        /// <summary>
        /// Shows and hides the title text.
        /// </summary>
        bool ShowTitle { get; set; }
    }
}
