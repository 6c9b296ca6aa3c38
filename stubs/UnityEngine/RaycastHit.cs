// Part of the Unity engine stand-in: UnityEngine.RaycastHit, where a cast met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public Collider collider { get; internal set; }
    }
}
