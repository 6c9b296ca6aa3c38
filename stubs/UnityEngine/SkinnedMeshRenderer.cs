// Part of the Unity engine stand-in: UnityEngine.SkinnedMeshRenderer, a renderer that draws nothing here.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
