// Stand-in of Unity IAP's ProductDefinition (billing stand-in).
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }

        public ProductType type { get; }
    }
}
