/*
 * A GetHttpRequest for /settings/refresh that adds nothing beyond its attributes.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Settings
{
    [Path("/settings/refresh")]
    [Emits(typeof(void))]
    public class GetRefreshSettingsRequest : GetHttpRequest
    {
    }
}
