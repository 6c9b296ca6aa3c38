/*
 * Builds a GET to the anonymous auth route whose query string carries this device's identifier,
 * which is read once at construction.
 */
using System.Collections.Generic;
using UnityEngine;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Auth
{
    [Path("/auth/anonymous")]
    [Emits(typeof(AuthResult))]
    public class GetAnonymousAuth : BaseHttpRequest
    {
        private const string DeviceIdKey = "deviceId";
        private readonly string deviceId;

        public GetAnonymousAuth()
        {
            // Captured once, so every QueryVariables read on this instance sends the same value.
            deviceId = SystemInfo.deviceUniqueIdentifier;
        }

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                // A new one-entry dictionary stands in when the base supplies none; Add throws if
                // the base dictionary already holds the deviceId key.
                var result = base.QueryVariables ?? new Dictionary<string, string>(1);
                result.Add(DeviceIdKey, deviceId);

                return result;
            }
        }

        protected override string Method => "GET";
    }
}
