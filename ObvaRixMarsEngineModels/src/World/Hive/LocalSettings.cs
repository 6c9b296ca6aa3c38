/*
 * JSON settings whose "slot_tokens" list becomes RootFormulaIds, each of which
 * Db.FetchActorFormulas resolves into a formula.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.World.Hive {
    public class LocalSettings : IJsonSerializable {
        public const string EmptyFormulaId = "#";
        
        [JsonProperty("slot_tokens")]
        public List<string> RootFormulaIds { get; private set; } 
    }
}
