// Part of the Unity engine stand-in: UnityEngine.Rigidbody, a body's mass and velocity held as values.
// There is no physics step here: AddForce changes the velocity as one fixed step of the force would.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private const float FixedDeltaTime = 0.02f;

        public float mass { get; set; } = 1f;

        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force) => velocity += force * (FixedDeltaTime / mass);
    }
}
