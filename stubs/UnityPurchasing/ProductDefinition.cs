// Stand-in for Unity IAP (UnityEngine.Purchasing): a product's identity in the store.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A product's identifier.
	/// </summary>
	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
		}

		public string id { get; private set; }
	}
}
