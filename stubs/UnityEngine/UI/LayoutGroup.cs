// Part of the Unity engine stand-in: UnityEngine.UI.LayoutGroup, the base of the layout components;
// nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
