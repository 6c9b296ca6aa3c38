// Part of the Unity engine stand-in: UnityEngine.Graphics. Nothing is drawn, so a copy between render
// textures does nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest)
        {
        }

        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
        }
    }
}
