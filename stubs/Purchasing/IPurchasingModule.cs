// Stand-in of Unity IAP's IPurchasingModule (billing stand-in).
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
