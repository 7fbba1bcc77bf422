/*
 * Purchase failure reasons: the first eight take implicit values 0 to 7, ending with Unknown at 7.
 */
namespace TelraTia.UnityIAP
{
    public enum ePurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
        InternetUnreachable = 1000,
        PurchasingRestricted = 1002,
        /// <summary>
        /// MissingStoreProduct is 1001 though declared after 1002, so declaration order is not
        /// numeric order.
        /// </summary>
        MissingStoreProduct = 1001
    }
}
