/*
 * Value carrier for one joystick reading: horizontal and vertical axes, distance, and the down,
 * force and cancel-throw flags. Every property is assigned once in the constructor and has a
 * private setter.
 */
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Views
{
    public struct JoystickInput
    {
        public JoystickInput(float horizontal, float vertical, float distance, bool down, bool force, bool isCancelThrow)
        {
            Horizontal = horizontal;
            Vertical = vertical;
            Distance = distance;
            Down = down;
            Force = force;
            IsCancelThrow = isCancelThrow;
        }

        public float Horizontal { get; private set; }

        public float Vertical { get; private set; }

        public float Distance { get; private set; }

        public bool Down { get; private set; }

        public bool Force { get; private set; }
        
        public bool IsCancelThrow { get; private set; }
    }
}
