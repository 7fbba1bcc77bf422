// Stand-in for Unity IAP (UnityEngine.Purchasing): the started store, to buy its products.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The started store.
	/// </summary>
	public interface IStoreController
	{
		ProductCollection products { get; }

		/// <summary>
		/// Buys the product; the listener hears the answer.
		/// </summary>
		void InitiatePurchase(Product product);
	}
}
