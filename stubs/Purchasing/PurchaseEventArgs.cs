// Stand-in of Unity IAP's PurchaseEventArgs (billing stand-in).
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }
}
