/*
 * Stores an Item on a Unity object and, when a title Text is assigned, shows "ItemId-" followed by
 * the item's id on it.
 */
namespace ObvaRix.Mars.Behaviours.Items
{
    using UnityEngine;
    using UnityEngine.UI;

    using Engine.Models.Commons;

    public class ItemBehaviour : MonoBehaviour
    {
        [SerializeField] private Text title;

        public Item Item { get; private set; }

        public void Initialize(Item item)
        {
            Item = item;

            if (null != title)
            {
                title.text = "ItemId-" + item.Id;
            }
        }
    }
}
