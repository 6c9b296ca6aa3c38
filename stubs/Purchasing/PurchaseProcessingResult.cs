// Stand-in of Unity IAP's PurchaseProcessingResult (billing stand-in).
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }
}
