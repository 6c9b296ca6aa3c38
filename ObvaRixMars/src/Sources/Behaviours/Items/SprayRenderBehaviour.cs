/*
 * Holds the prefab's SpriteRenderer, so SprayBehaviour can set the decal sprite and sorting order
 * and reach its material.
 */
using UnityEngine;

namespace ObvaRix.Mars.Sources.Behaviours.Items
{
    public class SprayRenderBehaviour : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer spriteRenderer;
        public SpriteRenderer SpriteRenderer => spriteRenderer;

        public void Initialize(Sprite sprite, int sortingOrder = 1)
        {
            spriteRenderer.sprite = sprite;
            spriteRenderer.sortingOrder = sortingOrder;
        }
    }
}
