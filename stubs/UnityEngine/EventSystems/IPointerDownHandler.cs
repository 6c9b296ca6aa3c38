// Part of the Unity engine stand-in: a component that takes the UI's pointer down events.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
