using UnityEngine;
using UnityEngine.UI;

namespace Landano.CYLAVEL.Debug
{
	/// <summary>
	/// A page of the in-game debug panel, for one kind of micro game: it shows the configuration text it is given in
	/// the text area under it.
	/// </summary>
	public class SubDashboard : MonoBehaviour
	{
		#region Public Methods
		public void ShowConfig(string config)
		{
			GetComponentInChildren<Text>(true).text = config;
		}
		#endregion
	}
}
