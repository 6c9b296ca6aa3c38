using Newtonsoft.Json;
using ObvaRix.Mars.Models;

namespace ObvaRix.Mars.Net.Http
{
    /// <summary>
    /// The error body that the server sends with a failed answer.
    /// </summary>
    public class HttpErrorMessage : IJsonSerializable
    {
        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("typeError")]
        public string TypeError { get; private set; }

        [JsonProperty("failureId")]
        public string FailureId { get; private set; }
    }
}
