/*
 * Posts a purchase of a named offer to /offer/{name}, with two ways in: an in-app item whose
 * Receipt is sent as UTF-8 bytes, or an Offer sent with an empty body.
 */
using System.Collections.Generic;
using System.Text;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Shop
{
  [Path("/offer/{name}")]
  [Emits(typeof(ShopBuyUpdatedDef))]
  public class PostOfferBuyRequest : PayloadAuthorizedRequest
  {
    private const string AcnionNameKey = "name";
    private readonly string actionName;

    protected override string Method
    {
      get { return "POST"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      get { return new Dictionary<string, string> { { AcnionNameKey, actionName } }; }
    }

    /// <summary>
    /// Encoding.UTF8.GetBytes throws ArgumentNullException when Receipt is null.
    /// </summary>
    public PostOfferBuyRequest(string offerName, BuyInAppItemDef inAppItem)
      : base(Encoding.UTF8.GetBytes(inAppItem.Receipt))
    {
      actionName = offerName;
    }

    /// <summary>
    /// The empty array means no body content; only the offer's Name is used.
    /// </summary>
    public PostOfferBuyRequest(Offer offer)
      : base(new byte[0])
    {
      actionName = offer.Name;
    }

    protected override string MimeType
    {
      get { return "application/json"; }
    }
  }
}
