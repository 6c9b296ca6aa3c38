// Stand-in of Unity IAP's StandardPurchasingModule (billing stand-in): stands for the platform's store.
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule Module = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => Module;
    }
}
