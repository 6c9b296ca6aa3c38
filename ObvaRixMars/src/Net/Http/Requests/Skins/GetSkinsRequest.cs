/*
 * Requests the skin list through a BaseAuthorizedRequest GET to /skin, always sending a version
 * query value.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Skins
{
    [Path("/skin")]
    [Emits(typeof(SkinsWrapper))]
    public class GetSkinsRequest : BaseAuthorizedRequest
    {
        private readonly int version;

        /// <summary>
        /// With no argument version is 1, so new GetSkinsRequest() sends version=1; the value is
        /// sent even when it is zero.
        /// </summary>
        public GetSkinsRequest(int version = 1)
        {
            this.version = version;
        }

        protected override string Method => "GET";

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                var result = new Dictionary<string, string> { { "version", version.ToString() } };

                return result;
            }
        }
    }
}
