// Stand-in for Unity IAP (UnityEngine.Purchasing): the products of the started store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The products of the started store.
	/// </summary>
	public class ProductCollection
	{
		#region Vars
		private readonly List<Product> m_Products;
		#endregion

		#region Constructors
		internal ProductCollection(List<Product> products)
		{
			m_Products = products;
		}
		#endregion

		#region Public properties
		public Product[] all
		{
			get { return m_Products.ToArray(); }
		}
		#endregion
	}
}
