// Part of the Unity engine stand-in: UnityEngine.Rigidbody, a body's velocity held as a value. There is
// no physics step here: AddForce changes the velocity as one fixed step of the force on a 1 kg body would.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private const float FixedDeltaTime = 0.02f;

        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force) => velocity += force * FixedDeltaTime;
    }
}
