// Part of the Unity engine stand-in: UnityEngine.MeshRenderer, a renderer that draws nothing here.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
