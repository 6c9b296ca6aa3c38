/*
 * JSON-mapped formula types. RootFormula adds a count to FormulaDef, and Formula adds the output
 * item definition id, which FormulaExtensions resolves against the settings.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Commons;

namespace ObvaRix.Mars.Engine.Models.World
{
    public class RootFormula : FormulaDef
    {
        public const string NoFrameDefId = "-1"; 
        
        [JsonProperty("count")]
        public int Count { get; set; }
    }
    
    public  class Formula : RootFormula
    {
        [JsonProperty("output_item_id")]
        public string OutputItemDefId { get; set; }
    }
}
