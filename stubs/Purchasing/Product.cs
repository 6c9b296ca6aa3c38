// Stand-in of Unity IAP's Product (billing stand-in): 004 holds it as a type only. Nothing here buys,
// so nothing is ever paid.
namespace UnityEngine.Purchasing
{
    public class Product
    {
    }
}
