using System;
using System.Collections.Generic;

namespace TelraTia.Settings
{
	/// <summary>
	/// What a settings button does: the actions it was made with, run by InvokeActions.
	/// </summary>
	public class SettingsFunctionHandler
	{
		#region Private Variables
		private readonly Action[] m_Actions;
		#endregion

		#region Constructors
		/// <summary>
		/// A handler of the actions, run in the order given.
		/// </summary>
		/// <param name="actions">The actions</param>
		public SettingsFunctionHandler(params Action[] actions)
		{
			m_Actions = actions;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Runs the actions.
		/// </summary>
		public void InvokeActions()
		{
			foreach (Action action in m_Actions)
			{
				action();
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Triggers a flow action.
		/// </summary>
		/// <param name="action">The action's key</param>
		/// <param name="parameters">Its parameters, or null</param>
		protected static void TriggerFlowAction(string action, Dictionary<string, object> parameters)
		{
			SingletonComponent<FlowManager>.Instance.TriggerAction(action, parameters);
		}
		#endregion
	}
}
