// Part of the Unity engine stand-in: the namespace UnityEngine.UI.Extensions (a UI add-on package), which
// the game imports without using anything from it. This placeholder lets the import compile.
namespace UnityEngine.UI.Extensions
{
    internal static class UIExtensions
    {
    }
}
