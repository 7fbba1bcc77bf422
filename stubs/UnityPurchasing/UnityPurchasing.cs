// Stand-in for Unity IAP (UnityEngine.Purchasing): the entry that starts purchasing with the game's products.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Starts purchasing.
	/// </summary>
	public static class UnityPurchasing
	{
		/// <summary>
		/// Asks the store for the products; the listener is told at once (the store knows every product asked for, at
		/// no price) or told that it failed when no product was asked for.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.Products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			listener.OnInitialized(new FakeStoreController(listener, builder.Products));
		}
	}
}
