// Part of the Unity engine stand-in: UnityEngine.Collider, a body's place in the physics queries: a
// sphere of the given radius around its transform's position.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public float radius { get; set; } = 0.5f;
    }
}
