// Stand-in for Unity IAP (UnityEngine.Purchasing): whether the game has taken a paid purchase.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Complete: the game has given what was bought.
	/// </summary>
	public enum PurchaseProcessingResult
	{
		Complete
	}
}
