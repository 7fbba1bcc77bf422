// Stand-in for Unity IAP (UnityEngine.Purchasing): a product of the store.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A product of the store, with what the store says of it.
	/// </summary>
	public class Product
	{
		#region Constructors
		internal Product(ProductDefinition definition, bool hasReceipt)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
			this.hasReceipt = hasReceipt;
		}
		#endregion

		#region Public properties
		public ProductDefinition definition { get; private set; }

		public ProductMetadata metadata { get; private set; }

		/// <summary>
		/// The fake store sells every product asked for.
		/// </summary>
		public bool availableToPurchase
		{
			get { return true; }
		}

		/// <summary>
		/// Whether the account owns the product.
		/// </summary>
		public bool hasReceipt { get; internal set; }
		#endregion
	}
}
