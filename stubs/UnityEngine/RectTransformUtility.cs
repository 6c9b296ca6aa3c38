// Part of the Unity engine stand-in: UnityEngine.RectTransformUtility. With no screen layout here, a
// screen point is read in the rectangle's local space as an offset from its world position (the camera is
// not used).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
    }
}
