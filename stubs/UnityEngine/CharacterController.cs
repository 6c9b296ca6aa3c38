// Part of the Unity engine stand-in: UnityEngine.CharacterController, moves its transform. The ground is
// the plane y = 0: a move does not go below it, and the body is grounded when its last move met it.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            var to = transform.position + motion;
            isGrounded = to.y <= 0f;
            if (isGrounded)
            {
                to.y = 0f;
            }

            transform.position = to;
        }
    }
}
