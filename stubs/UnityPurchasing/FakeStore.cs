// Stand-in for Unity IAP (UnityEngine.Purchasing): the store behind it, as the player's account sees it. No network, no
// money: the account owns no product until a test pays for one (Pay), so a purchase is answered unpaid (declined)
// unless a test's own call has paid for it. A product the account owns comes with a receipt when the store
// initializes (restored, as on a new install) and after its purchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The store's side of the player's account: the products paid for.
	/// </summary>
	public static class FakeStore
	{
		#region Vars
		private static HashSet<string> s_Paid = new HashSet<string>();
		#endregion

		#region Public Methods
		/// <summary>
		/// For tests: the player pays for the product (before the store starts: on an earlier install). Nothing else
		/// pays.
		/// </summary>
		public static void Pay(string productId)
		{
			s_Paid.Add(productId);
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Whether the account has paid for the product.
		/// </summary>
		internal static bool IsPaid(string productId)
		{
			return s_Paid.Contains(productId);
		}
		#endregion
	}
}
