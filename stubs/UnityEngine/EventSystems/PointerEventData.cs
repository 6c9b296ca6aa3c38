// Part of the Unity engine stand-in: UnityEngine.EventSystems.PointerEventData, a pointer event's data: where
// it is on the screen, the object under it and the camera of the press.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public GameObject pointerEnter { get; set; }

        public Vector2 position { get; set; }

        public Camera pressEventCamera { get; set; }
    }
}
