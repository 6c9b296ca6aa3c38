// Stand-in of Unity IAP's InitializationFailureReason (billing stand-in).
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }
}
