// Part of the Unity engine stand-in: UnityEngine.Sprite, an image asset; it holds no pixels here.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
