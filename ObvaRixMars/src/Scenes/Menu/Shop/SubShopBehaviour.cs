/*
 * Fills one shop section with the items of its product types. Existing ShopItemBehaviour cards are
 * reused, and more are instantiated from a prefab when there are too few. Matching items are
 * queued in input order and handed to cards in hierarchy order. Spare cards are hidden, and extra
 * items get new cards. The parent object stays inactive during the rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObvaRix.Mars.Models.Shop;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class SubShopBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject itemPrefab;
        
        [SerializeField]
        private ProductType[] type;
        
        public ProductType[] Types => type;

        public void ItemsUpdated(IEnumerable<ShopElementIdentificator> shopItems)
        {
            transform.parent.gameObject.SetActive(false);
            // A null list is treated as empty, so every card is hidden.
            shopItems = shopItems ?? new ShopElementIdentificator[0];
            var queue = new Queue<ShopElementIdentificator>(shopItems.Where(x => type.Contains(x.ProductType)));
            // Passing true includes inactive cards, so previously hidden ones are reused before
            // new ones are created.
            var buys = gameObject.GetComponentsInChildren<ShopItemBehaviour>(true);
            foreach (var buy in buys)
            {
                if (queue.Count > 0)
                {
                    buy.CurrentItem = queue.Dequeue();
                    buy.gameObject.SetActive(true);
                }
                else
                {
                    buy.gameObject.SetActive(false);
                }
            }

            foreach (var item in queue)
            {
                // Passing false keeps the prefab's local transform values under the new parent.
                var obj = Instantiate(itemPrefab, gameObject.transform, false);
                var si = obj.GetComponent<ShopItemBehaviour>();
                si.CurrentItem = item;
            }
            transform.parent.gameObject.SetActive(true);
        }
    }
}
