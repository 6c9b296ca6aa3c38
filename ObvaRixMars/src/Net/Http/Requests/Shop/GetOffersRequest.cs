/*
 * Describes a BaseAuthorizedRequest GET to /offer with no parameters, tagged to emit
 * OffersWrapper.
 */
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Shop
{
  [Path("/offer")]
  [Emits(typeof(OffersWrapper))]
  public class GetOffersRequest : BaseAuthorizedRequest
  {
    protected override string Method => "GET";
  }
}
