// Part of the Unity engine stand-in: UnityEngine.UI.Shadow, a drop shadow under a graphic; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
    }
}
