using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine.Purchasing;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Util;
using StoreProductType = UnityEngine.Purchasing.ProductType;

namespace ObvaRix.Mars.Services.InAppPurchases
{
    /// <summary>
    /// The platform store, through Unity IAP: the localized prices and the purchases of the
    /// products sold for real money. The shop initializes it with those products once they are
    /// known; until then prices and purchases wait.
    /// </summary>
    public class Store : IStoreListener
    {
        private static readonly Store Instance = new Store();

        private readonly ReplaySubject<IStoreController> initialized = new ReplaySubject<IStoreController>(1);
        private readonly Dictionary<string, IObserver<BuyInAppItemDef>> purchases = new Dictionary<string, IObserver<BuyInAppItemDef>>();
        private bool initializing;

        private Store()
        {
        }

        /// <summary>
        /// Only the first call configures the store; the products are consumables.
        /// </summary>
        public static void Initialize(IEnumerable<string> productIds)
        {
            if (Instance.initializing)
            {
                return;
            }

            Instance.initializing = true;
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var productId in productIds.Distinct())
            {
                builder.AddProduct(productId, StoreProductType.Consumable);
            }

            UnityPurchasing.Initialize(Instance, builder);
        }

        /// <summary>
        /// The store's localized price, or null when the store has none for the product.
        /// </summary>
        public static IObservable<string> GetProductPrice(string productId)
        {
            return Instance.initialized.Select(controller =>
            {
                var price = controller.products.WithID(productId)?.metadata.localizedPriceString;
                return price.IsNullOrEmpty() ? null : price;
            });
        }

        /// <summary>
        /// Buys the product from the store; the receipt is what the server checks. A declined or
        /// failed purchase ends with an error.
        /// </summary>
        public static IObservable<BuyInAppItemDef> Purchase(string productId)
        {
            return Instance.initialized.SelectMany(controller => Observable.Create<BuyInAppItemDef>(observer =>
            {
                Instance.purchases[productId] = observer;
                controller.InitiatePurchase(productId);
                return Disposable.Create(() => Instance.purchases.Remove(productId));
            }));
        }

        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            initialized.OnNext(controller);
        }

        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            WxLogger.Err($"Store is not initialized: {error}");
            initialized.OnError(new InvalidOperationException(error.ToString()));
        }

        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
        {
            var product = e.purchasedProduct;
            if (purchases.TryGetValue(product.definition.id, out var observer))
            {
                observer.OnNext(new BuyInAppItemDef(product.receipt, product));
                observer.OnCompleted();
            }

            return PurchaseProcessingResult.Complete;
        }

        void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (purchases.TryGetValue(product.definition.id, out var observer))
            {
                observer.OnError(new InvalidOperationException($"Purchase of {product.definition.id} failed: {reason}"));
            }
        }
    }
}
