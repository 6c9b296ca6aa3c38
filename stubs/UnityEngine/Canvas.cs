// Part of the Unity engine stand-in: UnityEngine.Canvas, the root of a UI; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}
