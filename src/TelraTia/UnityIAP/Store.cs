using System;

using TelraTia.UnityIAP.Products;

namespace TelraTia.UnityIAP
{
	/// <summary>
	/// The in-app store, as the game's other parts see it: they hear of each purchase that succeeded.
	/// </summary>
	public static class Store
	{
		#region Events
		/// <summary>
		/// Raised with the product of each purchase that succeeded.
		/// </summary>
		public static event Action<StoreProduct> PurchaseSucceeded;
		#endregion
	}
}
