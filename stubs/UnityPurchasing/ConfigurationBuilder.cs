// Stand-in for Unity IAP (UnityEngine.Purchasing): the products the game asks the store for.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The products to ask the store for.
	/// </summary>
	public class ConfigurationBuilder
	{
		#region Vars
		private readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
		#endregion

		#region Constructors
		private ConfigurationBuilder()
		{
		}
		#endregion

		#region Internal properties
		internal List<ProductDefinition> Products
		{
			get { return m_Products; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// A new, empty list of products for the standard store of the platform.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Products.Add(new ProductDefinition(id));
			return this;
		}
		#endregion
	}
}
