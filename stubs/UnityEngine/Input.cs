// Part of the Unity engine stand-in: UnityEngine.Input. There is no keyboard, mouse or touch screen here:
// axes read 0 and buttons are up.
namespace UnityEngine
{
    public static class Input
    {
        public static float GetAxis(string axisName) => 0f;

        public static bool GetMouseButton(int button) => false;
    }
}
