// Part of the Unity engine stand-in: a component that takes the UI's pointer click events.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
