using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Commons;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    /// <summary>
    /// Root of the settings JSON. It holds the actor, effect, item, proc and formula arrays plus
    /// the dynamic drop rules, and adds lookups over them. Every array is set only by Json.NET
    /// through the private constructor.
    /// </summary>
    public class SettingsDef : IJsonSerializable
    {
        private SettingsDef() { }

        [JsonProperty("actors")]
        public ActorDef[] Actors { get; private set; }

        /// <summary>
        /// First actor in the array. It throws if Actors is empty, and fails on a null Actors array
        /// as well.
        /// </summary>
        [JsonIgnore]
        public ActorDef DefaultActorDef => Actors.First();

        [JsonProperty("effects")]
        public EffectDef[] Effects { get; private set; }

        [JsonProperty("items")]
        public ItemDef[] Items { get; private set; }

        [JsonProperty("procs")]
        public ProcDef[] Procs { get; private set; }

        [JsonProperty("formulas")]
        public FormulaDef[] Formulas { get; private set; }

        [JsonProperty("itemsRules")]
        public DynamicRules DynamicRules { get; private set; }

        /// <summary>
        /// Linear search that returns null when no effect has the id. A null Effects array throws.
        /// </summary>
        public EffectDef FindEffect(int id)
        {
            return Effects.FirstOrDefault(e => e.Id == id);
        }

        /// <summary>
        /// Builds a new WorldItem on every get, with a fixed hive id and the point (0, 0). It
        /// throws if no item has MeleeDefId.
        /// </summary>
        public Item DefaultMlee
        {
            get
            {
                ItemDef def = Items.First(i => i.Id == ItemDef.MeleeDefId);
                HiveItem hiveItem = new HiveItem("__wx_mlee", ItemDef.MeleeDefId, new UnitPoint(0.0f, 0.0f));
                return new WorldItem(hiveItem, def);
            }
        }
    }
}
