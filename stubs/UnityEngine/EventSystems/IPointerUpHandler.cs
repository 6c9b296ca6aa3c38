// Part of the Unity engine stand-in: a component that takes the UI's pointer up events.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
