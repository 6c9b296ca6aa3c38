// Stand-in for UnityEngine.Transform (Unity engine stand-in): position and rotation in world space.
namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.identity;
    }
}
