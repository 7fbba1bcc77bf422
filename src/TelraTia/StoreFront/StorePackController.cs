using System;
using System.Collections.Generic;

using UnityEngine;

namespace TelraTia.StoreFront
{
	/// <summary>
	/// One pack of the store, sold as one product: it buys it, and tells its visuals to update when the store view
	/// starts and when a purchase or a restore gives the player the pack.
	/// </summary>
	public class StorePackController : MonoBehaviour
	{
		#region Vars
		[SerializeField]
		[Tooltip("The store identifier of the pack's product.")]
		private string m_ProductID;
		#endregion

		#region Events
		/// <summary>
		/// Raised with the pack's product when its visuals need to show its state again.
		/// </summary>
		public event Action<string> PackVisualUpdated;
		#endregion

		#region Public properties
		/// <summary>
		/// The store identifier of the pack's product.
		/// </summary>
		public string ProductID
		{
			get
			{
				return m_ProductID;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Buys the pack.
		/// </summary>
		public void Purchase()
		{
			StoreFrontUnityIAPUtility.Instance.Purchase(m_ProductID);
		}
		#endregion

		#region Protected Methods
		protected virtual void OnEnable()
		{
			StoreFrontUnityIAPUtility.Instance.PurchaseSucceeded += OnPurchaseSucceeded;
			StoreFrontUnityIAPUtility.Instance.PurchaseRestoreSucceeded += OnPurchaseRestoreSucceeded;
		}

		protected virtual void OnDisable()
		{
			if(!StoreFrontUnityIAPUtility.IsInstanceNull)
			{
				StoreFrontUnityIAPUtility.Instance.PurchaseSucceeded -= OnPurchaseSucceeded;
				StoreFrontUnityIAPUtility.Instance.PurchaseRestoreSucceeded -= OnPurchaseRestoreSucceeded;
			}
		}

		protected virtual void Start()
		{
			UpdatePackVisual();
		}

		/// <summary>
		/// The pack was bought.
		/// </summary>
		protected virtual void OnPurchasesSucceeded(string productID)
		{
			UpdatePackVisual();
		}

		/// <summary>
		/// The store gave the pack back, among the restored products.
		/// </summary>
		protected virtual void OnRestorePurchasesSucceeded(List<string> restoredProducts)
		{
			UpdatePackVisual();
		}
		#endregion

		#region Private Methods
		private void OnPurchaseSucceeded(string productID)
		{
			if(productID == m_ProductID)
			{
				OnPurchasesSucceeded(productID);
			}
		}

		private void OnPurchaseRestoreSucceeded(List<string> productIDs)
		{
			if(productIDs.Contains(m_ProductID))
			{
				OnRestorePurchasesSucceeded(productIDs);
			}
		}

		private void UpdatePackVisual()
		{
			if(PackVisualUpdated != null)
			{
				PackVisualUpdated(m_ProductID);
			}
		}
		#endregion
	}
}
