// Part of the Unity engine stand-in: UnityEngine.UI.HorizontalOrVerticalLayoutGroup, a row or a column
// with its spacing held as a value.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }
}
