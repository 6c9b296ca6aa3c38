// Part of the Unity engine stand-in: UnityEngine.RenderTexture, an image a camera renders to; it holds
// no pixels here.
namespace UnityEngine
{
    public class RenderTexture : Object
    {
    }
}
