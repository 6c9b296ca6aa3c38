/*
 * Posts a shop purchase to /shop/buy/{id}, either with an in-app Receipt encoded as UTF-8 bytes
 * under a caller-given id, or with an empty body for a ShopProductDef identified by its Id.
 */
using System.Collections.Generic;
using System.Text;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Shop
{
  [Path("/shop/buy/{id}")]
  [Emits(typeof(ShopBuyUpdatedDef))]
  public class PostShopBuyRequest : PayloadAuthorizedRequest
  {
    private const string ShopProductIdKey = "id";
    private readonly string shopProductId;

    protected override string Method
    {
      get { return "POST"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      // ShopProductIdKey matches the {id} placeholder in Path.
      get { return new Dictionary<string, string> { { ShopProductIdKey, shopProductId } }; }
    }

    /// <summary>
    /// Encoding.UTF8.GetBytes throws ArgumentNullException when Receipt is null.
    /// </summary>
    public PostShopBuyRequest(string innerProjectId, BuyInAppItemDef inAppItem)
      : base(Encoding.UTF8.GetBytes(inAppItem.Receipt))
    {
      shopProductId = innerProjectId;
    }

    public PostShopBuyRequest(ShopProductDef shopProduct)
      : base(new byte[0])
    {
      shopProductId = shopProduct.Id;
    }

    protected override string MimeType
    {
      get { return "application/json"; }
    }
  }
}
