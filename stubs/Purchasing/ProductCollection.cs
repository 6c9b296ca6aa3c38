// Stand-in of Unity IAP's ProductCollection (billing stand-in): the products the store was configured with.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly List<Product> products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            this.products = products.ToList();
        }

        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }
}
