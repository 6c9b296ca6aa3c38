// Stand-in of Unity IAP's UnityPurchasing (billing stand-in): the store is this process's StandInStore,
// which answers the listener in the next frame.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.Products);
            PlayerLoop.Post(() => listener.OnInitialized(store, store));
        }
    }
}
