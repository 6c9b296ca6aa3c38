// Stand-in of Unity IAP's IExtensionProvider (billing stand-in): no store extensions.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
