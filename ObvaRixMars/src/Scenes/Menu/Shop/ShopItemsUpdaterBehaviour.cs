/*
 * Forwards shop data changes to the shop's sections. On Start it registers two handlers through
 * the base class's Init. Item lists go to every SubShopBehaviour, and each filters for its own
 * types; offer arrays go to the single offers section.
 */
using System.Collections.Generic;
using UnityEngine;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Settings.Shop.ShopDataBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopItemsUpdaterBehaviour : ShopDataReflectorBehaviour
    {
        [SerializeField]
        private SubShopBehaviour[] subShopBehaviours;

        [SerializeField]
        private ShopOffersBehaviour offersBehaviour;

        private void Start()
        {
            Init(x => x.Items, data => data.Items, ItemsUpdated);
            Init(x => x.Offers, data => data.Offers, ActionsUpdated);
        }

        private void ActionsUpdated(Offer[] offers)
        {
            offersBehaviour.ActionsUpdated(offers);
        }

        private void ItemsUpdated(IEnumerable<ShopElementIdentificator> items)
        {
            foreach (var shop in subShopBehaviours)
            {
                shop.ItemsUpdated(items);
            }
        }
    }
}
