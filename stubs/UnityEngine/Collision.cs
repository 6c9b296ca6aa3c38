// Part of the Unity engine stand-in: UnityEngine.Collision, what OnCollisionEnter receives.
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider { get; internal set; }

        public GameObject gameObject => collider?.gameObject;
    }
}
