using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;

namespace TelraTia.PackDefinitionModule
{
	/// <summary>
	/// What the store says of the game's packs, each sold as one product of the store.
	/// </summary>
	public static class PackStoreUtility
	{
		#region Public Methods
		/// <summary>
		/// Whether the pack of the product can be bought: a consumable pack always can, another one until the player
		/// owns it. A pack the store does not know (yet) is not owned.
		/// </summary>
		/// <param name="productID">The pack's product</param>
		/// <param name="isConsumable">Whether the pack is used up and bought again</param>
		public static bool IsPackPurchasable(string productID, bool isConsumable)
		{
			StoreProduct product = Store.GetProduct(productID);
			return isConsumable || product == null || !product.IsPurchased;
		}
		#endregion
	}
}
