using System;
using System.Collections.Generic;
using TelraTia.AgeGates.UI;

namespace TelraTia.AgeGates
{
	/// <summary>
	/// The view of the age gate's scene (the controller between the flow and the gate): it sets up the
	/// <see cref="AgeGate"/> and its <see cref="AgeGateViewUI"/> from the parameters of the action that opened it
	/// (those <see cref="AgeGateBuilder"/> sends), closes once the gate has a result or the player closes it, and then
	/// gives the result to CLOSED_ACTION.
	/// </summary>
	public class AgeGateView : View
	{
		#region Constants
		private const string CLOSE_ACTION = "CLOSE";

		private static class Keys
		{
			public const string CHALLENGE_PARAMETERS = "CHALLENGE_PARAMETERS";
			public const string CHALLENGE_TYPE = "CHALLENGE_TYPE";
			public const string CLOSED_ACTION = "CLOSED_ACTION";
			public const string FIRING_LOCATION = "AGE_GATE_FIRING_LOCATION";
			public const string FULL_SCREEN_CLOSE_BUTTON = "FULL_SCREEN_CLOSE_BUTTON";
			public const string MAX_ATTEMPTS = "MAX_ATTEMPTS";
			public const string SAVE_BIRTHYEAR = "SAVE_BIRTHYEAR";
			public const string SHOW_CHALLENGE_MESSAGE = "SHOW_CHALLENGE_MESSAGE";
			public const string SHOW_CLOSE_BUTTON = "SHOW_CLOSE_MESSAGE";
			public const string SHOW_LEAVING_NOTE = "SHOW_LEAVING_NOTE";
			public const string SHOW_RESULT_MESSAGE = "SHOW_RESULT_MESSAGE";
			public const string SHOW_TITLE = "SHOW_TITLE";
		}
		#endregion

		#region Vars
		private AgeGate m_AgeGate;
		private Action<AgeGate.eResult> m_ClosedAction;

		/// <summary>
		/// The result, cancelled until the gate gives one.
		/// </summary>
		private AgeGate.eResult m_Result = AgeGate.eResult.CANCELLED;
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets up the gate from the parameters; those missing keep the gate's own values.
		/// </summary>
		public override void OnViewLoaded(Dictionary<string, object> parameters)
		{
			base.OnViewLoaded(parameters);
			m_ClosedAction = Get<Action<AgeGate.eResult>>(parameters, Keys.CLOSED_ACTION, null);

			m_AgeGate = GetComponentInChildren<AgeGate>(true);
			m_AgeGate.ChallengeParameters = Get(parameters, Keys.CHALLENGE_PARAMETERS, m_AgeGate.ChallengeParameters);
			m_AgeGate.SaveBirthYear = Get(parameters, Keys.SAVE_BIRTHYEAR, m_AgeGate.SaveBirthYear);
			m_AgeGate.ShowResultMessage = Get(parameters, Keys.SHOW_RESULT_MESSAGE, m_AgeGate.ShowResultMessage);
			// Setting the type makes the challenge again, with the values above.
			m_AgeGate.ChallengeType = Get(parameters, Keys.CHALLENGE_TYPE, m_AgeGate.ChallengeType);
			string location = Get<string>(parameters, Keys.FIRING_LOCATION, null);
			if(location != null)
			{
				m_AgeGate.CheckOverrideLocation(location);
			}
			m_AgeGate.MaxRetryCount = Get(parameters, Keys.MAX_ATTEMPTS, m_AgeGate.MaxRetryCount);
			m_AgeGate.ResultReceived += OnResultReceived;

			AgeGateViewUI viewUI = GetComponentInChildren<AgeGateViewUI>(true);
			if(viewUI != null)
			{
				viewUI.ShowCloseButton = Get(parameters, Keys.SHOW_CLOSE_BUTTON, viewUI.ShowCloseButton);
				viewUI.ShowChallengeMessage = Get(parameters, Keys.SHOW_CHALLENGE_MESSAGE, viewUI.ShowChallengeMessage);
				viewUI.ShowTitle = Get(parameters, Keys.SHOW_TITLE, viewUI.ShowTitle);
				viewUI.ShowLeavingAppDisclaimer = Get(parameters, Keys.SHOW_LEAVING_NOTE, viewUI.ShowLeavingAppDisclaimer);
				viewUI.FullScreenCloseButtonEnabled = Get(parameters, Keys.FULL_SCREEN_CLOSE_BUTTON, viewUI.FullScreenCloseButtonEnabled);
				viewUI.CloseButtonAction = Close;
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Once closed, the result goes to CLOSED_ACTION.
		/// </summary>
		protected override void OnViewClosed()
		{
			m_AgeGate.ResultReceived -= OnResultReceived;
			base.OnViewClosed();
			if(m_ClosedAction != null)
			{
				m_ClosedAction(m_Result);
			}
		}
		#endregion

		#region Private Methods
		private void OnResultReceived(AgeGate.eResult result)
		{
			m_Result = result;
			Close();
		}

		private void Close()
		{
			SingletonComponent<FlowManager>.Instance.TriggerAction(CLOSE_ACTION);
		}

		private static T Get<T>(Dictionary<string, object> parameters, string key, T defaultValue)
		{
			object value;
			if(parameters != null && parameters.TryGetValue(key, out value) && value is T)
			{
				return (T)value;
			}
			return defaultValue;
		}
		#endregion
	}
}
