/*
 * Describes a BaseAuthorizedRequest GET to /shop/items with no path, query or body values, tagged
 * to emit ShopItemsDef.
 */
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Shop
{
  [Path("/shop/items")]
  [Emits(typeof(ShopItemsDef))]
  public class GetShopItemsRequest : BaseAuthorizedRequest
  {
    protected override string Method
    {
      get { return "GET"; }
    }
  }
}
