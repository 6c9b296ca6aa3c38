/*
 * Definition of one item, read from JSON. It has string id, type and subtype fields, a level and
 * many numeric tuning values for weapons, equipment, throwables and traps. The constants give the
 * fixed definition ids and the string values that Kind, Subkind and Level are compared against.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    public class ItemDef : IJsonSerializable
    {
        /// <summary>
        /// SettingsDef.DefaultMlee looks up Items by MeleeDefId. If no item has this id, that
        /// lookup throws.
        /// </summary>
        public const string MeleeDefId = "1100";
        public const string MedkitDefId = "2000";

        /// <summary>
        /// Kind values, compared against the JSON "type" string as exact text.
        /// </summary>
        public const string TypeWeapon = "weapon";
        public const string TypeConsumable = "consumable";
        public const string TypeEquipable = "equipable";

        public const string TypeThrowable = "throwable";
        public const string TypeTrap = "trap";

        public const string TypeResources = "resources";
        public const string TypeAmmo = "ammo";

        /// <summary>
        /// Subkind values. Both "resources" and "ammo" appear as a type and as a subtype.
        /// </summary>
        public const string SubtypeMelee = "melee";
        public const string SubtypeAutofire = "autofire";
        public const string SubtypeBurstfire = "burstfire";
        public const string SubtypeSniperRifle = "sniper-rifle";
        public const string SubtypeShotgun = "shotgun";
        public const string SubtypeMachineGun = "machine-gun";
        public const string SubtypePistol = "pistol";
        public const string SubtypeAsm = "asm";
        public const string SubtypeSmg = "smg";

        public const string SubtypeResources = "resources";
        public const string SubtypeAmmo = "ammo";
        public const string SubtypeDrop = "drop";

        /// <summary>
        /// Reserved values that can be compared with Level. The JSON can still hold any int.
        /// </summary>
        public const int LevelDefault = -1;
        public const int LevelFrame = 0;
        public const int LevelInitial = 1;

        /// <summary>
        /// Public, unlike most other definition classes, so code can build an ItemDef directly and
        /// set its public-setter fields.
        /// </summary>
        [UsedImplicitlyAttribute]
        public ItemDef() { }

        /// <summary>
        /// Id, Level, Kind, Subkind, Armor, Health, Resource1 and Resource2 have public setters and
        /// can change after load. The other properties are set only by deserialization.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("level")]
        public int Level { get; set; }

        /// <summary>
        /// String id, the same type as Id. No link to another definition is checked here.
        /// </summary>
        [JsonProperty("root_id")]
        public string RootId { get; private set; }

        [JsonProperty("stack_size")]
        public int StackSize { get; private set; }

        [JsonProperty("type")]
        public string Kind { get; set; }

        [JsonProperty("subtype")]
        public string Subkind { get; set; }

        /// <summary>
        /// Integer ids, the same type SettingsDef.FindEffect uses to search EffectDef.Id. Null if
        /// the JSON leaves the key out.
        /// </summary>
        [JsonProperty("effects")]
        public int[] Effects { get; private set; }

        [JsonProperty("consume_time")]
        public float ConsumeTime { get; private set; }

        /// <summary>
        /// Free string, not checked against any list.
        /// </summary>
        [JsonProperty("doll_slot")]
        public string DollSlot { get; private set; }

        // equipable

        [JsonProperty("armor")]
        public int Armor { get; set; }

        /// <summary>
        /// Plain int. DynamicRuleDef.Generate does not read it; it passes a drawn value to
        /// DynamicItems.Health.
        /// </summary>
        [JsonProperty("health")]
        public int Health { get; set; }

        /// <summary>
        /// Float taken as given, with no clamping here, so values above 1 or below 0 pass through
        /// unchanged.
        /// </summary>
        [JsonProperty("damage_mitigation")]
        public float DamageMitigation { get; private set; }

        [JsonProperty("damage_multiplier")]
        public float DamageMultiplier { get; private set; }

        [JsonProperty("fire_arc_degrees")]
        public float FireArcDegrees { get; private set; }

        /// <summary>
        /// StartClip and MaxClip are read separately, and nothing here keeps StartClip at or below
        /// MaxClip.
        /// </summary>
        [JsonProperty("start_clip")]
        public int StartClip { get; private set; }

        [JsonProperty("max_clip")]
        public int MaxClip { get; private set; }

        /// <summary>
        /// Int with no lower bound here. A missing key leaves it at 0.
        /// </summary>
        [JsonProperty("projectiles_count")]
        public int ProjectilesCount { get; private set; }

        [JsonProperty("fire_distance")]
        public float FireDistance { get; private set; }

        [JsonProperty("arming_time")]
        public float ArmingTime { get; private set; }

        [JsonProperty("attack_delay")]
        public float AttackDelay { get; private set; }

        [JsonProperty("fire_noise_level")]
        public float FireNoiseLevel { get; private set; }

        // equipable attributes

        [JsonProperty("critical_hit_rate")]
        public float CriticalHitRate { get; private set; }

        [JsonProperty("critical_hit_factor_rate")]
        public float CriticalHitFactorRate { get; private set; }

        [JsonProperty("damage_reduction_rate")]
        public float DamageReductionRate { get; private set; }

        [JsonProperty("efficient_firing_distance")]
        public float EfficientFiringDistance { get; private set; }

        [JsonProperty("accuracy_var")]
        public float AccuracyVar { get; private set; }

        [JsonProperty("accuracy_scale")]
        public float AccuracyScale { get; private set; }

        [JsonProperty("accuracy_min")]
        public float AccuracyMin { get; private set; }

        [JsonProperty("accuracy_min_adjust_rate")]
        public float AccuracyMinAdjustRate { get; private set; }

        [JsonProperty("accuracy_refresh_rate")]
        public float AccuracyRefreshRate { get; private set; }

        /// <summary>
        /// Read as an int, not a bool, so any integer in the JSON is accepted.
        /// </summary>
        [JsonProperty("accuracy_reverse")]
        public int AccuracyReverse { get; private set; }

        /// <summary>
        /// BurstCount and BurstAttackDelay come as a pair from the JSON, with no check that they
        /// agree.
        /// </summary>
        [JsonProperty("burst_count")]
        public int BurstCount { get; private set; }

        [JsonProperty("burst_attack_delay")]
        public float BurstAttackDelay { get; private set; }

        [JsonProperty("weapon_recoil")]
        public float WeaponRecoil { get; private set; }

        /// <summary>
        /// Int, unlike the float accuracy fields around it.
        /// </summary>
        [JsonProperty("weapon_sights_shift")]
        public int WeaponSightsShift { get; private set; }

        [JsonProperty("box_ammo_append")]
        public int BoxAmmoAppend { get; private set; }

        /// <summary>
        /// BlastRadius, TriggerRadius and DetectRadius are separate floats, and no order between
        /// them is enforced.
        /// </summary>
        [JsonProperty("blast_radius")]
        public float BlastRadius { get; private set; }

        [JsonProperty("trigger_radius")]
        public float TriggerRadius { get; private set; }

        [JsonProperty("detect_radius")]
        public float DetectRadius { get; private set; }

        [JsonProperty("detonation_delay")]
        public float DetonationDelay { get; private set; }

        [JsonProperty("setup_delay")]
        public float SetupDelay { get; private set; }

        [JsonProperty("targeting_cone_offset")]
        public float TargetingConeOffset { get; private set; }

        /// <summary>
        /// Same JSON keys as in FormulaDef, but read into this item's own fields.
        /// </summary>
        [JsonProperty("resource_1")]
        public int Resource1 { get; set; }

        [JsonProperty("resource_2")]
        public int Resource2 { get; set; }

        [JsonProperty("audio_clip")]
        public string AudioClip { get; private set; }

        /// <summary>
        /// Int key, taken as given.
        /// </summary>
        [JsonProperty("animation_key")]
        public int AnimationKey { get; private set; }

        [JsonProperty("speed_reduction_rate")]
        public float SpeedReductionRate { get; private set; }

        [JsonProperty("camera_elevation")]
        public float CameraElevation { get; private set; }

        [JsonProperty("shotgun_efficient_distance")]
        public float ShotgunEfficientDistance { get; private set; }

        /// <summary>
        /// The JSON key must keep this exact spelling for the value to bind.
        /// </summary>
        [JsonProperty("shotgun_minimum_efficency")]
        public float ShotgunMinimumEfficency { get; private set; }

        // equipable attributes

        [JsonProperty("charge_time")]
        public float ChargeTime { get; private set; }

        [JsonProperty("muzzle_flash_intensity")]
        public float MuzzleFlashIntensity { get; private set; }

        /// <summary>
        /// Prints only the id, root id, type and subtype. Null fields show as empty text.
        /// </summary>
        public override string ToString()
        {
            return $"ItemDef(id: {Id} root_id: {RootId} type: {Kind} subtype: {Subkind})";
        }
    }
}
