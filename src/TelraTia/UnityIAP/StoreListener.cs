using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP
{
	/// <summary>
	/// Hears the purchasing library's answers and hands them to the <see cref="Store"/>.
	/// </summary>
	internal class StoreListener : IStoreListener
	{
		#region Public Methods
		public void OnInitialized(IStoreController controller)
		{
			Store.OnInitialized(controller);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Store.OnInitializeFailed(error);
		}

		/// <summary>
		/// The purchase is told to the game at once, so it is complete.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Store.OnPurchasePaid(e.purchasedProduct);
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			Store.OnPurchaseFailed(product, failureReason);
		}
		#endregion
	}
}
