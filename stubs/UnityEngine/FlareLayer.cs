// Part of the Unity engine stand-in: UnityEngine.FlareLayer, a camera's lens flares; nothing is drawn.
namespace UnityEngine
{
    public sealed class FlareLayer : Behaviour
    {
    }
}
