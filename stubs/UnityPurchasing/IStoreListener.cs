// Stand-in for Unity IAP (UnityEngine.Purchasing): what the game hears from the store.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Hears the store's answers.
	/// </summary>
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);

		void OnInitializeFailed(InitializationFailureReason error);

		/// <summary>
		/// A purchase was paid.
		/// </summary>
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}
}
