// Stand-in for Unity IAP (UnityEngine.Purchasing): why the store could not start, with the library's values.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Why the store could not start.
	/// </summary>
	public enum InitializationFailureReason
	{
		NoProductsAvailable = 1
	}
}
