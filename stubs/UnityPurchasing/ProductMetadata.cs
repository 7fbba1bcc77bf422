// Stand-in for Unity IAP (UnityEngine.Purchasing): a product's listing in the store. The fake store has no prices: 0,
// shown as an empty text.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A product's price as the store shows it.
	/// </summary>
	public class ProductMetadata
	{
		public decimal localizedPrice
		{
			get { return 0m; }
		}

		public string localizedPriceString
		{
			get { return string.Empty; }
		}
	}
}
