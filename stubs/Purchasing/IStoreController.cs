// Stand-in of Unity IAP's IStoreController (billing stand-in).
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId);
    }
}
