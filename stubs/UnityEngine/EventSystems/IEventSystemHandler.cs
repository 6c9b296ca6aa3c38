// Part of the Unity engine stand-in: the base of the UI's pointer handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
