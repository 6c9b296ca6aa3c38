/*
 * Holds the match description read from JSON: the mode, timings, zone stages, spawn waves,
 * participants and item placements. Every property has a private setter, so only the deserializer
 * fills them. Two formatting helpers build log-style strings from the participant list, and the
 * extensions answer teammate questions, which apply only in duo mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models
{
    public class Hive : IJsonSerializable
    {
        public const string ModeClassic = "classic";
        public const string ModeDuo = "duo";

        [UsedImplicitly]
        private Hive()
        {
        }

        [JsonProperty("hive")] public HiveInstance Instance { get; private set; }
        [JsonProperty("id")] public string Id { get; private set; }
        [JsonProperty("mode")] public string Mode { get; private set; }
        /// <summary>
        /// The JSON field startTime is stored in DelayTime.
        /// </summary>
        [JsonProperty("startTime")] public int DelayTime { get; private set; }
        [JsonProperty("spawn_waves")] public List<Wave> SpawnWaves { get; private set; }
        [JsonProperty("stages")] public List<Stage> Stages { get; private set; }
        [JsonProperty("actors")] public List<HiveActor> Actors { get; private set; }
        [JsonProperty("items")] public Dictionary<string, List<HiveItem>> Items { get; private set; }

        public string ToSimpleString()
        {
            // Each entry reads as (identity) name, and the entries are joined with commas.
            var actorNames = Actors.Select(actor => $"({actor.Identity}) {actor.DisplayName}").ToList()
                .AsString(", ");

            var actorsLength = Actors
                // ReSharper disable once PossibleNullReferenceException
                .CountSafe();

            return $"id: {Id} mode: {Mode} actors: {actorsLength}" +
                   $" names: {actorNames}";
        }

        public string ToActorsString(World.World world)
        {
            List<string> actorNames = new List<string>();
            
            foreach (Actor worldActor in world.Actors)
            {
                // First throws InvalidOperationException when a world actor has no hive actor with
                // the same Identity, so every world actor must appear in Actors.
                var actor = Actors.First(hiveActor => hiveActor.Identity == worldActor.Identity);
                var s = $"[{worldActor.Identity}:{actor.Team}:{actor.DisplayName}:{worldActor.Dead()}:{worldActor.Health}]";
                actorNames.Add(s);
            }

            return actorNames.AsString(", ");
        }
    }

    public static class HiveExtensions
    {
        public static bool IsAlly(this Hive hive, byte identity)
        {
            return hive.FindAlly(identity) != null;
        }

        [CanBeNull]
        public static HiveActor FindAlly(this Hive hive, byte identity)
        {
            // Outside duo mode nobody has an ally, whatever the teams are.
            if (!hive.IsCoop())
            {
                return null;
            }

            var actor = hive.Actors.FirstOrDefault(a => a.Identity == identity);

            // An unknown identity, or an actor with a null or empty team, yields null.
            if (actor != null && !String.IsNullOrEmpty(actor.Team))
            {
                // Returns the first other actor sharing the team: with actors 1 and 2 both on team
                // a, FindAlly(1) gives actor 2 and FindAlly(2) gives actor 1.
                return hive.Actors.FirstOrDefault(a => a.Team == actor.Team && a.Identity != identity);
            }

            return null;
        }

        public static bool IsCoop(this Hive hive)
        {
            return Hive.ModeDuo == hive.Mode;
        }
    }
}
