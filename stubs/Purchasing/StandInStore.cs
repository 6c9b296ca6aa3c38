// Billing stand-in's store, standing for the platform's store behind Unity IAP. It knows the products it was
// configured with and answers each purchase in the next frame: declined while Paying is false (the default),
// paid with a receipt once a test sets Paying. Nothing else sets it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class StandInStore : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d)));
        }

        /// <summary>Whether purchases are paid; only a test's own call sets it.</summary>
        public static bool Paying { get; set; }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            PlayerLoop.Post(() =>
            {
                if (product == null)
                {
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)),
                        PurchaseFailureReason.ProductUnavailable);
                }
                else if (!Paying)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + Guid.NewGuid() +
                                      "\",\"ProductId\":\"" + productId + "\"}";
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            });
        }
    }
}
