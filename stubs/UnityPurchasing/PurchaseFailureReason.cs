// Stand-in for Unity IAP (UnityEngine.Purchasing): why a purchase failed, with the library's values.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Why a purchase failed.
	/// </summary>
	public enum PurchaseFailureReason
	{
		PaymentDeclined = 5
	}
}
