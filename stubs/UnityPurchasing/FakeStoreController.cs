// Stand-in for Unity IAP (UnityEngine.Purchasing): the started fake store. A purchase is paid only when the account has
// paid for the product (FakeStore.Pay, a test's call); otherwise the payment is declined.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The started fake store.
	/// </summary>
	internal class FakeStoreController : IStoreController
	{
		#region Vars
		private readonly IStoreListener m_Listener;
		private readonly ProductCollection m_Products;
		#endregion

		#region Constructors
		public FakeStoreController(IStoreListener listener, List<ProductDefinition> definitions)
		{
			m_Listener = listener;
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in definitions)
			{
				products.Add(new Product(definition, FakeStore.IsPaid(definition.id)));
			}
			m_Products = new ProductCollection(products);
		}
		#endregion

		#region Public properties
		public ProductCollection products
		{
			get { return m_Products; }
		}
		#endregion

		#region Public Methods
		public void InitiatePurchase(Product product)
		{
			if (!FakeStore.IsPaid(product.definition.id))
			{
				m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.hasReceipt = true;
			m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
		#endregion
	}
}
