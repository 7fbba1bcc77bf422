/*
 * Initialization failure reasons with explicit values, PurchasingServiceNotEnabled being 1000
 * rather than 3.
 */
namespace TelraTia.UnityIAP
{
    public enum eInitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2,
        PurchasingServiceNotEnabled = 1000
    }
}
