using System;
using System.Collections.Generic;

namespace TelraTia.BelnoTra.Views.Dialogs
{
	/// <summary>
	/// Sets up a dialog and shows it as a popup of the flow; the dialog's buttons raise Confirmed and Cancelled. The
	/// handlers close the popup.
	/// </summary>
	public class DialogBuilder
	{
		#region Constants
		/// <summary>
		/// The flow action that shows the dialog.
		/// </summary>
		public const string FLOW_ACTION = "GO_TO_DIALOG";
		/// <summary>
		/// The key of the builder in the flow action's parameters.
		/// </summary>
		public const string PARAMETER_KEY = "DIALOG_BUILDER";
		#endregion

		#region Events
		/// <summary>
		/// Raised by the dialog's cancel button.
		/// </summary>
		public event Action Cancelled;
		/// <summary>
		/// Raised by the dialog's confirm button.
		/// </summary>
		public event Action Confirmed;
		#endregion

		#region Properties
		/// <summary>
		/// The flow action that shows the dialog: the plain dialog's unless a dialog of its own is wanted.
		/// </summary>
		public string FlowAction { get; set; } = FLOW_ACTION;
		/// <summary>
		/// Whether the texts are localization keys rather than the text shown.
		/// </summary>
		public bool IsLocalized { get; set; }
		public string CancelButtonText { get; set; }
		public string ConfirmButtonText { get; set; }
		public string MessageText { get; set; }
		public string TitleText { get; set; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the dialog.
		/// </summary>
		public void ShowDialog()
		{
			SingletonComponent<FlowManager>.Instance.TriggerAction(FlowAction, new Dictionary<string, object> { { PARAMETER_KEY, this } });
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// The confirm button was pressed.
		/// </summary>
		internal void Confirm()
		{
			Confirmed?.Invoke();
		}

		/// <summary>
		/// The cancel button was pressed.
		/// </summary>
		internal void Cancel()
		{
			Cancelled?.Invoke();
		}
		#endregion
	}
}
