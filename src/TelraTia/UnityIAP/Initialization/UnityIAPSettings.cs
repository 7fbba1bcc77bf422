using TelraTia.Initialization.Modules;
using TelraTia.UnityIAP.Constants;

using UnityEngine;

namespace TelraTia.UnityIAP.Initialization
{
	/// <summary>
	/// The in-app store's settings: the game's products.
	/// </summary>
	[CreateAssetMenu(fileName = "UnityIAPSettings", menuName = Strings.BASE_MENU_PATH + "Module Settings")]
	public class UnityIAPSettings : ModuleSettings
	{
		#region Exposed variables
		[SerializeField]
		[Tooltip("The store identifiers of the game's products, each bought once and owned for good.")]
		private string[] m_ProductIDs = new string[0];
		#endregion

		#region Public properties
		/// <summary>
		/// The store identifiers of the game's products.
		/// </summary>
		public string[] ProductIDs
		{
			get
			{
				return m_ProductIDs;
			}
		}
		#endregion
	}
}
