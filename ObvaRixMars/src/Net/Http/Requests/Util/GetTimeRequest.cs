/*
 * A GetHttpRequest for /utils/time/current, tagged to emit a string.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Util
{
    [Path("/utils/time/current")]
    [Emits(typeof(string))]
    public class GetTimeRequest : GetHttpRequest
    {
    }
}
