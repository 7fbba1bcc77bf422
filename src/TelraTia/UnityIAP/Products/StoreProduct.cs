namespace TelraTia.UnityIAP.Products
{
	/// <summary>
	/// A product of the in-app store.
	/// </summary>
	public class StoreProduct
	{
		#region Vars
		/// <summary>
		/// The price the store asks.
		/// </summary>
		private double m_Price;
		#endregion

		#region Public properties
		/// <summary>
		/// The price the store asks.
		/// </summary>
		public double Price
		{
			get
			{
				return m_Price;
			}
		}
		#endregion
	}
}
