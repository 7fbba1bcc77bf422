namespace TelraTia.AgeGates.UI
{
    /// <summary>
    /// Text the age-gate controller writes into the view; UserInput mirrors what has been typed so
    /// far.
    /// </summary>
    public interface IAgeGateLabels
    {
        /// <summary>
        /// What the ChallengePromptLabel should say.
        /// </summary>
        string ChallengePrompt { get; set; }


        string Title { get; set; }

        string TopTitle { get; set; }

        string MiddleTitle { get; set; }

        /// <summary>
        /// The user's input as entered into the UserInputLabel.
        /// </summary>
        string UserInput { get; set; }
    }
}
