/*
 * Builds one fixed match for engine tests from inline JSON and returns it as a running engine.
 * Build parses the hive and settings texts and inflates a world created at the player loop's
 * current time. It then wraps the Db and that world in a ClockedEngine whose CurrentMillis reads
 * the same time, so the world's creation and the engine's clock agree. The other helpers work on a
 * built engine: Listen records what an observable emits, Take dispatches take actions, and Slot
 * reads an actor's doll entry.
 */
namespace ObvaRix.Mars.Tests.Engine
{
    using System;
    using System.Collections.Generic;
    using ObvaRix.Mars.Engine.Analytics;
    using ObvaRix.Mars.Engine.Core;
    using ObvaRix.Mars.Engine.Core.Actions;
    using ObvaRix.Mars.Engine.Models;
    using ObvaRix.Mars.Engine.Models.Settings;
    using ObvaRix.Mars.Engine.Models.World;
    using UniRx;

    /// <summary>
    /// A small match for the engine tests: three actors (1 at the origin, 2 one unit away, 3 far outside
    /// the zone), two waves, two stages, and the settings their items need.
    /// </summary>
    internal static class CoreWorld
    {
        /// <summary>
        /// Item defs are keyed by string ids, which the hive's placed items name through item_id,
        /// while items name their effects by numeric id. Only one actor def is given, with id 1.
        /// </summary>
        private const string Settings = """
            {"actors":[{"id":1,"health":100,"armor":0,"max_armor":100,"inventory_size":8}],
             "effects":[{"id":1,"value":20},{"id":2,"value":30},{"id":3,"value":50}],
             "items":[{"id":"1100","type":"weapon","subtype":"melee","effects":[1],"damage_multiplier":1.25},
                      {"id":"10","type":"weapon","effects":[1],"damage_multiplier":1,"start_clip":5,"max_clip":12},
                      {"id":"30","type":"equipable","armor":30},
                      {"id":"2000","type":"consumable","subtype":"medkit","effects":[2],"consume_time":1},
                      {"id":"40","type":"consumable","subtype":"health","health":25},
                      {"id":"50","type":"throwable","effects":[3],"detonation_delay":1,"blast_radius":5},
                      {"id":"60","type":"trap","effects":[3],"setup_delay":1,"trigger_radius":2,"detonation_delay":0.5}],
             "formulas":[],
             "itemsRules":{"rules":[{"id":"r1","type":"resource1","drop_value":"rnd(2, 3)","max_items":5}]}}
            """;

        /// <summary>
        /// In a $$$ raw string only triple braces interpolate, so the JSON's own braces pass
        /// through unchanged. Actor(2, 1, 0) gives id "a2", identity 2, unit_x 1 and unit_y 0, and
        /// every actor starts at health 100 with the same equipment entry for item 2000.
        /// </summary>
        private static string Actor(int identity, int x, int y) => $$$"""
            {"id":"a{{{identity}}}","identity":{{{identity}}},"health":100,"point":{"unit_x":{{{x}}},"unit_y":{{{y}}}},"settings":{"slot_tokens":[]},
             "equipments":[{"id":"c1","frame_id":"-1","item_id":"2000","resource_1":2,"resource_2":1,"assembles_after":1,"count":2}]}
            """;

        /// <summary>
        /// Every stage is centred on the origin and deals 10 damage each damage_delay of 1; only
        /// the radius and the three timings vary. HiveJson chains them, so stage 1 ends at 3, the
        /// value at which stage 2 starts.
        /// </summary>
        private static string Stage(int id, int radius, int startsAfter, int shrinksAfter, int endsAfter) => $$$"""
            {"id":"s{{{id}}}","radius":{{{radius}}},"starts_after":{{{startsAfter}}},"shrinks_after":{{{shrinksAfter}}},"ends_after":{{{endsAfter}}},
             "damage_delay":1,"damage":10,"point":{"unit_x":0,"unit_y":0}}
            """;

        private static string Item(string id, string defId) => $$$"""{"id":"{{{id}}}","item_id":"{{{defId}}}","point":{"unit_x":0,"unit_y":0}}""";

        /// <summary>
        /// Items are grouped by wave id: w1 starts at 0 with eight items, and w2 starts at 2 with
        /// one armor. Actor 3 at (30, 30) is about 42 units from the origin, outside both stage
        /// radii of 20 and 10.
        /// </summary>
        private static string HiveJson() => $$$"""
            {"id":"h1","mode":"classic","startTime":0,
             "spawn_waves":[{"id":"w1","starts_after":0},{"id":"w2","starts_after":2}],
             "stages":[{{{Stage(1, 20, 0, 1, 3)}}},{{{Stage(2, 10, 3, 4, 6)}}}],
             "actors":[{{{Actor(1, 0, 0)}}},{{{Actor(2, 1, 0)}}},{{{Actor(3, 30, 30)}}}],
             "items":{"w1":[{{{string.Join(",", Item("rifle", "10"), Item("rifle2", "10"), Item("med1", "2000"), Item("med2", "2000"),
                 Item("gren", "50"), Item("trap1", "60"), Item("trap2", "60"), Item("hp", "40"))}}}],
                      "w2":[{{{Item("armor2", "30")}}}]}}
            """;

        /// <summary>
        /// A new match started now on the player loop's clock; the trigger loop runs only when asked.
        /// </summary>
        public static ClockedEngine Build(bool loopTriggers = false)
        {
            var hive = Json.FromJson<Hive>(HiveJson());
            var settings = Json.FromJson<SettingsDef>(Settings);
            var world = WorldDefines.Inflate(hive, settings, ClockedEngine.Now());
            // The Db comes from the same parsed hive and settings that inflated the world, so its
            // defs cover the world's items.
            return new ClockedEngine(new ObvaRix.Mars.Engine.Models.World.Hive.Db(hive, settings), world, loopTriggers);
        }

        /// <summary>
        /// Subscribes once and appends each value as it is emitted, so values emitted before this
        /// call are missing from the list.
        /// </summary>
        public static List<T> Listen<T>(IObservable<T> listener)
        {
            var seen = new List<T>();
            listener.Subscribe(seen.Add);
            return seen;
        }

        /// <summary>
        /// Dispatches one TakeAction per id, in the given order.
        /// </summary>
        public static void Take(this ClockedEngine engine, byte identity, params string[] itemIds)
        {
            foreach (var itemId in itemIds)
            {
                engine.Dispatch(new TakeAction(identity, itemId));
            }
        }

        public static DollItem Slot(this ClockedEngine engine, byte identity, byte doll) =>
            engine.World.FindActor(identity).Doll.Find(d => d.DollType == doll);
    }

    /// <summary>
    /// The engine on the Unity stand-in's clock, as a host overrides CurrentMillis with its own time.
    /// </summary>
    internal class ClockedEngine : ObvaRix.Mars.Engine.Core.Engine
    {
        public ClockedEngine(ObvaRix.Mars.Engine.Models.World.Hive.Db db, World world, bool loopTriggers)
            : base(db, world, new Tracker(), new Kills(0, null, null), loopTriggers)
        {
        }

        /// <summary>
        /// Time.time is in seconds and the cast truncates, so 1.2345 s becomes 1234 ms.
        /// </summary>
        public static long Now() => (long) (UnityEngine.Time.time * 1000);

        public override long CurrentMillis() => Now();
    }
}
