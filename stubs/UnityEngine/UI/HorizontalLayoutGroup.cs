// Part of the Unity engine stand-in: UnityEngine.UI.HorizontalLayoutGroup, a row of UI elements.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
