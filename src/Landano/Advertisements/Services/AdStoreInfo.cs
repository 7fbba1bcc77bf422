using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;

namespace Landano.Advertisements.Services
{
	/// <summary>
	/// What the ads need of the store: whether the player has paid. A purchase that succeeds marks the player as
	/// paying, in the save data, for good.
	/// </summary>
	public static class AdStoreInfo
	{
		#region Constants
		private const string PAID_USER_KEY = "AdStoreInfo.IsPaidUser";
		#endregion

		#region Constructors
		static AdStoreInfo()
		{
			Store.PurchaseSucceeded += OnPurchaseSucceeded;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Whether the player has made a purchase.
		/// </summary>
		public static bool IsPaidUser()
		{
			return SaveManager.Instance.Load(PAID_USER_KEY, false);
		}
		#endregion

		#region Private Methods
		private static void OnPurchaseSucceeded(StoreProduct product)
		{
			SaveManager.Instance.Save(PAID_USER_KEY, true);
		}
		#endregion
	}
}
