// Stand-in for Unity IAP (UnityEngine.Purchasing): a paid purchase.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A paid purchase.
	/// </summary>
	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
