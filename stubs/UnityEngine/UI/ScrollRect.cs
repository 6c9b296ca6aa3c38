// Part of the Unity engine stand-in: UnityEngine.UI.ScrollRect, a scrolled view; onValueChanged's
// listeners take the scroll position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }
    }
}
