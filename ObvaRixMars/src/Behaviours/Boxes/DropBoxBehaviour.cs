/*
 * Attaches a DropBox model to a Unity object so other scripts can read it back through Box.
 */
namespace ObvaRix.Mars.Behaviours.Boxes
{
    using UnityEngine;

    using Engine.Models.World;

    public class DropBoxBehaviour : MonoBehaviour
    {
        public DropBox Box { get; private set; }

        public void Initialize(DropBox box)
        {
            Box = box;
        }
    }
}
