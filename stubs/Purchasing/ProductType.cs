// Stand-in of Unity IAP's ProductType (billing stand-in).
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
