using UnityEngine;
using UnityEngine.UI;

namespace Landano.CYLAVEL.Debug
{
	/// <summary>
	/// The in-game debug panel: it shows the run's selection information with the tuning of the micro game being
	/// played, and hands that tuning to its pages.
	/// </summary>
	public class DebugDashboard : MonoBehaviour
	{
		#region Vars
		[SerializeField]
		private Text m_ConfigTextArea;

		private string m_RunInformation = string.Empty;
		#endregion

		#region Public properties
		/// <summary>
		/// The run's selection configuration and games, shown above each micro game's tuning.
		/// </summary>
		public string RunInformation
		{
			get { return m_RunInformation; }
			set
			{
				m_RunInformation = value;
				m_ConfigTextArea.text = value;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the tuning of the micro game being played.
		/// </summary>
		public void ShowConfig(string microGameConfig)
		{
			m_ConfigTextArea.text = m_RunInformation + "\n" + microGameConfig;

			foreach (SubDashboard page in GetComponentsInChildren<SubDashboard>(true))
			{
				page.ShowConfig(microGameConfig);
			}
		}
		#endregion
	}
}
