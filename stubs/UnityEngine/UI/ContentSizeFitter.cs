// Part of the Unity engine stand-in: UnityEngine.UI.ContentSizeFitter, sizes a UI element to its content;
// it does nothing here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour
    {
    }
}
