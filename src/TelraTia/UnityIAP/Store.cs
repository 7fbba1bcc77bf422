using System;
using System.Collections.Generic;

using TelraTia.UnityIAP.Products;

using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP
{
	/// <summary>
	/// The in-app store, as the game's other parts see it: it starts with the game's products, buys them, and tells of
	/// each purchase that succeeded or failed, and of the purchases the store gives back when it starts (restored).
	/// </summary>
	public static class Store
	{
		#region Constants
		private const string DEBUG_TAG = "UnityIAP";
		#endregion

		#region Vars
		private static IStoreController s_Controller;
		private static Dictionary<string, StoreProduct> s_Products = new Dictionary<string, StoreProduct>();
		#endregion

		#region Events
		/// <summary>
		/// Raised once the store has started and its products are known.
		/// </summary>
		public static event Action Initialized;

		/// <summary>
		/// Raised when the store could not start.
		/// </summary>
		public static event Action<eInitializationFailureReason> InitializationFailed;

		/// <summary>
		/// Raised with the product of each purchase that succeeded.
		/// </summary>
		public static event Action<StoreProduct> PurchaseSucceeded;

		/// <summary>
		/// Raised with the product (null when the store has none of that identifier) and the reason of each purchase
		/// that failed.
		/// </summary>
		public static event Action<StoreProduct, ePurchaseFailureReason> PurchaseFailed;

		/// <summary>
		/// Raised, once the store has started, with the products the player already owned (bought before, here or on
		/// another install).
		/// </summary>
		public static event Action<List<StoreProduct>> PurchasesRestored;
		#endregion

		#region Public properties
		/// <summary>
		/// Whether the store has started.
		/// </summary>
		public static bool IsInitialized
		{
			get
			{
				return s_Controller != null;
			}
		}

		/// <summary>
		/// The store's products; none until it has started.
		/// </summary>
		public static IEnumerable<StoreProduct> Products
		{
			get
			{
				return s_Products.Values;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts the store with the products of the given identifiers, each bought once and owned for good.
		/// </summary>
		public static void Initialize(IEnumerable<string> productIDs)
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach(string productID in productIDs)
			{
				builder.AddProduct(productID, ProductType.NonConsumable);
			}
			UnityPurchasing.Initialize(new StoreListener(), builder);
		}

		/// <summary>
		/// The store's product of that identifier, or null.
		/// </summary>
		public static StoreProduct GetProduct(string productID)
		{
			StoreProduct product;
			s_Products.TryGetValue(productID ?? string.Empty, out product);
			return product;
		}

		/// <summary>
		/// Buys the product; PurchaseSucceeded or PurchaseFailed tells how it went.
		/// </summary>
		public static void Purchase(string productID)
		{
			StoreProduct product = GetProduct(productID);
			if(!IsInitialized)
			{
				OnPurchaseFailed(product, ePurchaseFailureReason.PurchasingUnavailable);
			}
			else if(product == null)
			{
				OnPurchaseFailed(null, ePurchaseFailureReason.MissingStoreProduct);
			}
			else
			{
				s_Controller.InitiatePurchase(product.Product);
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// The store has started: its products are known, and those that come with a receipt are restored.
		/// </summary>
		internal static void OnInitialized(IStoreController controller)
		{
			s_Controller = controller;
			s_Products.Clear();
			List<StoreProduct> restored = new List<StoreProduct>();
			foreach(Product product in controller.products.all)
			{
				StoreProduct storeProduct = new StoreProduct(product);
				s_Products[storeProduct.ProductID] = storeProduct;
				if(storeProduct.IsPurchased)
				{
					restored.Add(storeProduct);
				}
			}
			if(Initialized != null)
			{
				Initialized();
			}
			if(restored.Count > 0 && PurchasesRestored != null)
			{
				PurchasesRestored(restored);
			}
		}

		internal static void OnInitializeFailed(InitializationFailureReason reason)
		{
			Debudge.LogWarningFormat(DEBUG_TAG, "The store could not start: {0}", reason);
			if(InitializationFailed != null)
			{
				InitializationFailed((eInitializationFailureReason)reason);
			}
		}

		/// <summary>
		/// A purchase was paid.
		/// </summary>
		internal static void OnPurchasePaid(Product product)
		{
			if(PurchaseSucceeded != null)
			{
				PurchaseSucceeded(GetProduct(product.definition.id));
			}
		}

		internal static void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			OnPurchaseFailed(GetProduct(product.definition.id), (ePurchaseFailureReason)reason);
		}
		#endregion

		#region Private Methods
		private static void OnPurchaseFailed(StoreProduct product, ePurchaseFailureReason reason)
		{
			Debudge.LogWarningFormat(DEBUG_TAG, "The purchase of {0} failed: {1}", product != null ? product.ProductID : "an unknown product", reason);
			if(PurchaseFailed != null)
			{
				PurchaseFailed(product, reason);
			}
		}
		#endregion
	}
}
