using System.Collections.Generic;

namespace TelraTia.BelnoTra.Views.Dialogs
{
	/// <summary>
	/// The popup view of a dialog, held by the scene "Dialog": it takes its builder from the flow's parameters, and its
	/// confirm and cancel buttons (wired in the scene) call OnConfirmButtonPressed and OnCancelButtonPressed.
	/// </summary>
	public class DialogView : View
	{
		#region Private Variables
		private DialogBuilder m_Builder;
		#endregion

		#region Public Methods
		public override void OnViewLoaded(Dictionary<string, object> parameters)
		{
			m_Builder = (DialogBuilder)parameters[DialogBuilder.PARAMETER_KEY];
		}

		/// <summary>
		/// The confirm button's handler.
		/// </summary>
		public void OnConfirmButtonPressed()
		{
			m_Builder.Confirm();
		}

		/// <summary>
		/// The cancel button's handler.
		/// </summary>
		public void OnCancelButtonPressed()
		{
			m_Builder.Cancel();
		}
		#endregion
	}
}
