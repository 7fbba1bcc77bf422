using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
	/// <summary>
	/// A product of the in-app store, as the store describes it now.
	/// </summary>
	public class StoreProduct
	{
		#region Vars
		/// <summary>
		/// The purchasing library's product.
		/// </summary>
		private readonly Product m_Product;
		#endregion

		#region Constructors
		internal StoreProduct(Product product)
		{
			m_Product = product;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// The product's identifier in the store.
		/// </summary>
		public string ProductID
		{
			get
			{
				return m_Product.definition.id;
			}
		}

		/// <summary>
		/// The price the store asks.
		/// </summary>
		public double Price
		{
			get
			{
				return (double)m_Product.metadata.localizedPrice;
			}
		}

		/// <summary>
		/// The price as the store shows it, in the player's currency.
		/// </summary>
		public string PriceString
		{
			get
			{
				return m_Product.metadata.localizedPriceString;
			}
		}

		/// <summary>
		/// Whether the store sells the product.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				return m_Product.availableToPurchase;
			}
		}

		/// <summary>
		/// Whether the player owns the product: the store has a receipt of its purchase.
		/// </summary>
		public bool IsPurchased
		{
			get
			{
				return m_Product.hasReceipt;
			}
		}
		#endregion

		#region Internal properties
		internal Product Product
		{
			get
			{
				return m_Product;
			}
		}
		#endregion
	}
}
