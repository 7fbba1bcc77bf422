using System;
using System.Collections.Generic;

using TelraTia.StoreFront.Configurations;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;

namespace TelraTia.StoreFront
{
	/// <summary>
	/// The store front's view of the in-app store: prices, sales and ownership by product identifier, purchases, and
	/// the store's events told by product identifier.
	/// </summary>
	public class StoreFrontUnityIAPUtility : SingletonComponent<StoreFrontUnityIAPUtility>
	{
		#region Events
		/// <summary>
		/// Raised once the store's products (and their prices) are known.
		/// </summary>
		public event Action ProductsUpdated;

		/// <summary>
		/// Raised with the product of each purchase that succeeded.
		/// </summary>
		public event Action<string> PurchaseSucceeded;

		/// <summary>
		/// Raised with the products the store gave back as already owned.
		/// </summary>
		public event Action<List<string>> PurchaseRestoreSucceeded;
		#endregion

		#region Public Methods
		/// <summary>
		/// Whether the player owns every product of the store.
		/// </summary>
		public bool AreAllProductsUnlocked()
		{
			foreach(StoreProduct product in Store.Products)
			{
				if(!product.IsPurchased)
				{
					return false;
				}
			}
			return true;
		}

		public bool IsAnyProductOnSale()
		{
			foreach(StoreProduct product in Store.Products)
			{
				if(IsOnSale(product.ProductID))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The store gives one price a product and neither the game's data nor its remote configurations name a sale,
		/// so no product is on sale.
		/// </summary>
		public bool IsOnSale(string productID)
		{
			return false;
		}

		/// <summary>
		/// A discount shows for a product on sale while prices show.
		/// </summary>
		public bool ShouldDisplayDiscounts(string productID)
		{
			return IsOnSale(productID) && StoreFrontConfiguration.Instance.ShouldDisplayPrices;
		}

		/// <summary>
		/// The discount of a product on sale, in percent: none, as no product is.
		/// </summary>
		public int GetDiscountPercentage(string productID)
		{
			return 0;
		}

		/// <summary>
		/// The price before a sale: the price, as no product is on sale.
		/// </summary>
		public string GetOriginalPriceString(string productID)
		{
			return GetPriceString(productID);
		}

		/// <summary>
		/// The store's price of the product; 0 when the store does not know it.
		/// </summary>
		public double GetPrice(string productID)
		{
			StoreProduct product = Store.GetProduct(productID);
			return product != null ? product.Price : 0d;
		}

		/// <summary>
		/// The store's price of the product as it shows it; empty when the store does not know it.
		/// </summary>
		public string GetPriceString(string productID)
		{
			StoreProduct product = Store.GetProduct(productID);
			return product != null ? product.PriceString : string.Empty;
		}

		/// <summary>
		/// Whether the store sells the product now: it has started and knows the product.
		/// </summary>
		public bool IsPurchasable(string productID)
		{
			StoreProduct product = Store.GetProduct(productID);
			return product != null && product.IsAvailable;
		}

		/// <summary>
		/// Buys the product.
		/// </summary>
		public void Purchase(string productID)
		{
			Store.Purchase(productID);
		}
		#endregion

		#region Protected Methods
		protected override void Initialize()
		{
			base.Initialize();
			Store.Initialized += OnStoreInitialized;
			Store.PurchaseSucceeded += OnStorePurchaseSucceeded;
			Store.PurchasesRestored += OnStorePurchasesRestored;
		}

		protected override void OnDestroy()
		{
			Store.Initialized -= OnStoreInitialized;
			Store.PurchaseSucceeded -= OnStorePurchaseSucceeded;
			Store.PurchasesRestored -= OnStorePurchasesRestored;
			base.OnDestroy();
		}
		#endregion

		#region Private Methods
		private void OnStoreInitialized()
		{
			if(ProductsUpdated != null)
			{
				ProductsUpdated();
			}
		}

		private void OnStorePurchaseSucceeded(StoreProduct product)
		{
			if(PurchaseSucceeded != null)
			{
				PurchaseSucceeded(product.ProductID);
			}
		}

		private void OnStorePurchasesRestored(List<StoreProduct> products)
		{
			if(PurchaseRestoreSucceeded != null)
			{
				PurchaseRestoreSucceeded(products.ConvertAll(product => product.ProductID));
			}
		}
		#endregion
	}
}
