// Stand-in for Unity IAP (UnityEngine.Purchasing): the kinds of product.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A product bought once and owned for good.
	/// </summary>
	public enum ProductType
	{
		NonConsumable = 1
	}
}
