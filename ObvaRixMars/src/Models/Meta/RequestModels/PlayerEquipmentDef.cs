/*
 * Player equipment entry read from JSON that turns its private fields into engine formula objects
 * on request. InternalRootFormula copies the stored values into a RootFormula. InternalFormula
 * copies the same values into a Formula and sets its output item to the entry's item id. Both
 * return a new object on each access, so changes to one result do not reach the next.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class PlayerEquipmentDef :IJsonSerializable
    {
        /// <summary>
        /// UsedImplicitly tells JetBrains analysers that this constructor is reached indirectly, so
        /// it is not flagged.
        /// </summary>
        [UsedImplicitly]
        private PlayerEquipmentDef() { }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("count")]
        public int Count { get; private set; }


        [JsonProperty("frame_id")]
        private string FrameDefId { get; set; }
        [JsonProperty("item_id")]
        private string ItemDefId { get; set; }
        [JsonProperty("level")]
        private int Level { get; set; }
        [JsonProperty("resource_1")]
        private int Resource1 { get; set; }
        [JsonProperty("resource_2")]
        private int Resource2 { get; set; }
        [JsonProperty("assembles_after")]
        private float AssemblesAfter { get; set; }
        [JsonProperty("clip_size")]
        private int ClipSize { get; set; }

        public RootFormula InternalRootFormula
        {
            get
            {
                // Returns null only when both the frame id and the item id are empty; either one
                // is enough to build a formula.
                if (string.IsNullOrEmpty(FrameDefId) && string.IsNullOrEmpty(ItemDefId)) return null;
                var internalForm = new RootFormula
                {
                    Id = Id,
                    FrameDefId = FrameDefId,
                    RootItemDefId = ItemDefId,
                    Resource1 = Resource1,
                    Resource2 = Resource2,
                    AssemblesAfter = AssemblesAfter,
                    ClipSize = ClipSize,
                    Count = Count,
                };

                return internalForm;
            }
        }

        public Formula InternalFormula
        {
            get
            {
                // Serves as the null check, so both properties return null in the same cases.
                var internalRootFormula = InternalRootFormula;
                if (internalRootFormula == null) return null;

                // The output item is the same ItemDefId as the root item.
                var internalForm = new Formula
                {
                    Id = Id,
                    FrameDefId = FrameDefId,
                    RootItemDefId = ItemDefId,
                    Resource1 = Resource1,
                    Resource2 = Resource2,
                    AssemblesAfter = AssemblesAfter,
                    ClipSize = ClipSize,
                    Count = Count,
                    OutputItemDefId = ItemDefId
                };

                return internalForm;
            }
        }
    }
}
