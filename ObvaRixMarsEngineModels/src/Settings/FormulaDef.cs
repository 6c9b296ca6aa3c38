using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    /// <summary>
    /// Settings record of a formula, read from JSON. It links a string id to a frame definition id
    /// and a root item definition id, and adds two resource amounts, an assembly delay and a clip
    /// size.
    /// </summary>
    public class FormulaDef : IJsonSerializable
    {
        /// <summary>
        /// Protected so that subclasses can derive from it while Json.NET still creates plain
        /// instances. The setters are public and can be changed after load.
        /// </summary>
        [UsedImplicitly]
        protected FormulaDef() { }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("frame_id")]
        public string FrameDefId { get; set; }

        [JsonProperty("item_id")]
        public string RootItemDefId { get; set; }

        [JsonProperty("resource_1")]
        public int Resource1 { get; set; }

        [JsonProperty("resource_2")]
        public int Resource2 { get; set; }

        /// <summary>
        /// Float read as given. This class neither checks nor converts the units.
        /// </summary>
        [JsonProperty("assembles_after")]
        public float AssemblesAfter { get; set; }

        [JsonProperty("clip_size")]
        public int ClipSize { get; set; }
    }
}
