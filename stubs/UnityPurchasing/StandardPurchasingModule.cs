// Stand-in for Unity IAP (UnityEngine.Purchasing): the platform's standard store (here, FakeStore).
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The platform's standard store.
	/// </summary>
	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}
}
