// Stand-in of Unity IAP's PurchaseFailureReason (billing stand-in).
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }
}
