/*
 * Matches offer item views to an offers array by reusing child ShopOfferItemBehaviours, inactive
 * ones included, and instantiating the prefab for any offers left over.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopOffersBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject itemPrefab;

        [SerializeField]
        private GameObject sectionGameObject;

        [SerializeField]
        private GameObject buttonGameObject;

        public void ActionsUpdated(Offer[] offersItems)
        {
            // A null array is treated as empty.
            var queue = new Queue<Offer>(offersItems ?? new Offer[] { });

            var availableItems = gameObject.GetComponentsInChildren<ShopOfferItemBehaviour>(true);

            // Children are filled in order, and any beyond the offer count are hidden; e.g. 5
            // children and 3 offers leave 2 hidden.
            foreach (var actionItemBehaviour in availableItems)
            {
                if (queue.Count > 0)
                {
                    actionItemBehaviour.CurrentItem = queue.Dequeue();
                    actionItemBehaviour.gameObject.SetActive(true);
                }
                else
                {
                    actionItemBehaviour.gameObject.SetActive(false);
                }
            }

            // Only offers left after every existing child is used reach this loop. New instances
            // keep the prefab's active state.
            foreach (var offer in queue)
            {
                var instanceObj = Instantiate(itemPrefab, gameObject.transform, false);
                var instanceBehaviour = instanceObj.GetComponent<ShopOfferItemBehaviour>();
                instanceBehaviour.CurrentItem = offer;
            }

            // Section and button show only when there is at least one offer.
            sectionGameObject.SetActive(offersItems != null && offersItems.Length != 0);
            buttonGameObject.SetActive(offersItems != null && offersItems.Length != 0);
        }
    }
}
