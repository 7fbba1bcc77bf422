namespace TelraTia.AgeGates.UI
{
    using System;

    /// <summary>
    /// Keypad contract for the age gate; the view pushes button values out through callbacks and
    /// the controller sets interactability and which action button shows.
    /// </summary>
    public interface IAgeGateKeypad
    {
        /// <summary>
        /// Called when a button is pressed. Sends the value of the button that was pressed.
        /// </summary>
        Action<string> ButtonReleased { get; set; }

        /// <summary>
        /// Called when OK button is pressed.
        /// </summary>
        Action OKButtonReleased { get; set; }

        /// <summary>
        /// Called when the reset input button is pressed.
        /// </summary>
        Action ResetInputButtonReleased { get; set; }


        /// <summary>
        /// Determines whether or not the keypad buttons can be clicked on
        /// </summary>
        bool IsInteractable { get; set; }

        /// <summary>
        /// Determines whether the reset button or the ok button should be active.
        /// </summary>
        bool EnableResetInputButton { get; set; }

        /// <summary>
        /// Determines whether the reset button or the ok button should be active.
        /// </summary>

        bool EnableOkButton { get; set; }
    }
}
