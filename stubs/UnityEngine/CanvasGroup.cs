// Part of the Unity engine stand-in: UnityEngine.CanvasGroup, the alpha and input switches of a UI
// subtree, held as values.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}
