// Part of the Unity engine stand-in: UnityEngine.CanvasGroup, the alpha of a UI subtree held as a value.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
