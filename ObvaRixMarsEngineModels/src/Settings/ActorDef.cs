using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings {
    /// <summary>
    /// Actor stats from JSON; Db.FindActorDef returns one shared default for every actor.
    /// </summary>
    public class ActorDef : IJsonSerializable {
        private ActorDef() { }
        
        /// <summary>
        /// Identity
        /// </summary>
        [JsonProperty("id")] public int Id { get; private set; }

        /// <summary>
        /// Actor health
        /// </summary>
        [JsonProperty("health")] public int Health { get; private set; }

        /// <summary>
        /// Actor armor
        /// </summary>
        [JsonProperty("armor")] public int Armor { get; private set; }

        /// <summary>
        /// Actor armor max
        /// </summary>
        [JsonProperty("max_armor")] public int MaxArmor { get; private set; }
        
        /// <summary>
        /// Actor speed
        /// </summary>
        [JsonProperty("speed")] public float Speed { get; private set; }

        /// <summary>
        /// Actor inventory size
        /// </summary>
        [JsonProperty("inventory_size")] public int InventorySize { get; private set; }

        /// <summary>
        /// Footprints delay
        /// </summary>
        [JsonProperty("footprints_delay")] public float FootprintsDelay { get; private set; }
        
        /// <summary>
        /// footprints noise
        /// </summary>
        [JsonProperty("footprints_noise")] public float FootprintsNoise { get; private set; }

        /// <summary>
        /// The move speed rate
        /// </summary>
        [JsonProperty("move_speed_rate")] public float MoveSpeedRate { get; private set; }


        /// <summary>
        /// The sprint speed rate
        /// </summary>
        [JsonProperty("sprint_speed_rate")] public float SprintSpeedRate { get; private set; }

        /// <summary>
        /// The aim speed rate
        /// </summary>
        [JsonProperty("aim_speed_rate")] public float AimSpeedRate { get; private set; }

        /// <summary>
        /// The crouch speed rate
        /// </summary>
        [JsonProperty("crouch_speed_rate")] public float CrouchSpeedRate { get; private set; }
    }
}
