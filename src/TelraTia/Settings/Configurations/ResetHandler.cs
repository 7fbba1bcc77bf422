/*
 * Asks the user to confirm a reset through a localized dialog. Cancel and Confirm both close the
 * settings flow, and only Confirm also runs the actions given to the constructor.
 */
using UnityEngine;
using System;
using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.Settings;

namespace TelraTia.Settings.Configurations
{
    public class ResetHandler : SettingsFunctionHandler
    {
        public ResetHandler(params Action[] actions) : base(actions) { }

        public void ShowConfirmationPrompt()
        {
            var dialog = new DialogBuilder();
            dialog.IsLocalized = true;
            dialog.CancelButtonText = LocalizationKeys.CANCEL_BUTTON_TEXT;
            dialog.ConfirmButtonText = LocalizationKeys.CONFIRM_BUTTON_TEXT;
            dialog.MessageText = LocalizationKeys.MESSAGE_TEXT;
            // Delegates run in the order they were subscribed, so on Confirm the close action
            // comes before InvokeActions.
            dialog.Cancelled += TriggerCloseFlowAction;
            dialog.Confirmed += TriggerCloseFlowAction;
            dialog.Confirmed += InvokeActions;

            dialog.ShowDialog();
        }

        private static void TriggerCloseFlowAction()
        {
            TriggerFlowAction(FlowActions.CLOSE, null);
        }

        private static class LocalizationKeys
        {
            /// <summary>
            /// These values are localization keys looked up by the dialog, not the text shown to
            /// the user.
            /// </summary>
            public const string CANCEL_BUTTON_TEXT = "CANCEL_BUTTON_MSG";
            public const string CONFIRM_BUTTON_TEXT = "CONFIRM_BUTTON_MSG";
            public const string MESSAGE_TEXT = "RESET_ALL_CONFIRM_MSG";
        }

        private static class FlowActions
        {
            public const string CLOSE = "CLOSE";
        }
    }
}
