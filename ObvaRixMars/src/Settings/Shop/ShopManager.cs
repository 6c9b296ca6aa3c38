using System;
using System.Linq;
using UniRx;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Shop;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings.Shop
{
    /// <summary>
    /// Loads the shop's items and offers into ShopData, loads them again when the server renews
    /// the items, and buys them: for real money through the Store, then the server checks the
    /// receipt; otherwise the server takes the price from the player.
    /// </summary>
    public class ShopManager
    {
        public static ShopManager Instance { get; } = new ShopManager();

        public ShopData ShopData { get; } = new ShopData();

        private IDisposable loading;
        private IDisposable renewing;

        public void Init()
        {
            StopUpdate();
            loading = Executor.Execute<ShopItemsDef>(new GetShopItemsRequest())
                .SelectMany(items => Executor.Execute<OffersWrapper>(new GetOffersRequest())
                    .Select(offers => new Tuple<ShopItemsDef, OffersWrapper>(items, offers)))
                .Subscribe(x => Loaded(x.Item1, x.Item2), ex => WxLogger.Err(ex));
        }

        public void StopUpdate()
        {
            loading.DisposeSafe();
            renewing.DisposeSafe();
            loading = null;
            renewing = null;
        }

        public void BuyItem(ShopProductDef product)
        {
            var buying = product.Currency == Currency.Real
                ? Store.Purchase(product.Id).SelectMany(x => Executor.Execute<ShopBuyUpdatedDef>(new PostShopBuyRequest(product.Id, x)))
                : Executor.Execute<ShopBuyUpdatedDef>(new PostShopBuyRequest(product));
            buying.Subscribe(x => MetaManager.Instance.MetaData.UpdateValue(x, product), ex => WxLogger.Err(ex));
        }

        /// <summary>
        /// An offer on sale is paid at its action's price, so the store sells the action's product.
        /// </summary>
        public void BuyItem(Offer offer)
        {
            var buying = offer.Currency == Currency.Real
                ? Store.Purchase(offer.Action?.Name ?? offer.Name).SelectMany(x => Executor.Execute<ShopBuyUpdatedDef>(new PostOfferBuyRequest(offer.Name, x)))
                : Executor.Execute<ShopBuyUpdatedDef>(new PostOfferBuyRequest(offer));
            buying.Subscribe(x => MetaManager.Instance.MetaData.UpdateValue(x, offer), ex => WxLogger.Err(ex));
        }

        private void Loaded(ShopItemsDef items, OffersWrapper offers)
        {
            ShopData.Items = items.ShopElement;
            ShopData.Offers = offers.Offers;

            var realOffers = (offers.Offers ?? new Offer[0]).Where(x => x.Currency == Currency.Real).ToArray();
            Store.Initialize(ShopData.Items.Where(x => x.Product.Currency == Currency.Real).Select(x => x.Product.Id)
                .Concat(realOffers.Select(x => x.Name))
                .Concat(realOffers.Where(x => x.Action != null).Select(x => x.Action.Name)));

            if (items.TokensSetRenewTimeLeft > 0)
            {
                renewing = Observable.Timer(TimeSpan.FromMilliseconds(items.TokensSetRenewTimeLeft)).Subscribe(_ => Init());
            }
        }
    }
}
