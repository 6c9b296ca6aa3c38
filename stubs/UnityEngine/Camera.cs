// Part of the Unity engine stand-in: UnityEngine.Camera, a view held as values; nothing is drawn.
// Camera.main is the first active camera tagged MainCamera.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }
}
