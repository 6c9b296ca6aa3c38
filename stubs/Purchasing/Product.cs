// Stand-in of Unity IAP's Product (billing stand-in): a product the stand-in store was configured with.
// The store has no price list, so its localized price is empty; its receipt is set only by a paid purchase.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; } = new ProductMetadata();

        public string receipt { get; internal set; }
    }
}
