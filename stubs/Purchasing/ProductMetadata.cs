// Stand-in of Unity IAP's ProductMetadata (billing stand-in): no store sets prices here, so the price is empty.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get; } = string.Empty;
    }
}
