// Stand-in of Unity IAP's ConfigurationBuilder (billing stand-in): collects the products to configure.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// Both module arguments are ignored here, whereas Unity IAP builds the builder's store
        /// from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) =>
            new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }
}
