/*
 * Queries and derives views of a World: lookups by id, match timing, wave and stage selection, and
 * a per-viewer filtered copy. Timing starts from StartsAt, creation time plus the hive delay, and
 * TimeShift gives milliseconds elapsed since then, which wave and stage selection turn into whole
 * seconds. Occlude trims actors, items, boxes, traps and sprays to what lies near an origin, then
 * keeps only effects on the kept actors, with their remaining time recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Utils;
using JetBrains.Annotations;

namespace ObvaRix.Mars.Engine.Models.World {
    public static class WorldExtensions {
        [CanBeNull]
        public static Actor FindActor(this World world, byte identity) {
            // A null or empty actor list yields null rather than throwing.
            return world.Actors.IsNullOrEmpty()
                ? null
                : world.Actors.FirstOrDefault(a => a.Identity == identity);
        }

        [CanBeNull]
        public static Item FindItem(this World world, string id) {
            return world.Items?.FirstOrDefault(i => i.Id == id);
        }

        [CanBeNull]
        public static DropBox FindBox(this World world, string dropBoxId) {
            return world.Boxes?.FirstOrDefault(b => b.Id == dropBoxId);
        }

        public static long StartsAt(this World world) {
            return world.CreatedAt + world.Hive.DelayTime;
        }

        public static long StartsAfter(this World world, long currentMillis) {
            // Milliseconds left until start, clamped to 0 once started.
            return Math.Max(world.StartsAt() - currentMillis, 0);
        }

        public static long TimeShift(this World world, long currentMillis) {
            // Milliseconds since start, 0 before it; the mirror of StartsAfter.
            return Math.Max(currentMillis - world.StartsAt(), 0);
        }

        public static void ShiftReady(this World world, int readyDelay, long currentMillis) {
            // Moving CreatedAt by the remaining wait minus readyDelay makes the match start
            // readyDelay after now: CreatedAt 1000, delay 5000, now 2000 leaves 4000, so with
            // readyDelay 1500 CreatedAt becomes -1500 and StartsAt 3500. Once started, the
            // remaining wait is 0 and the start is pushed back by readyDelay instead.
            var shiftCreatedAt = world.CreatedAt - world.StartsAfter(currentMillis) + readyDelay;
            world.CreatedAt = shiftCreatedAt;
        }
        
        [CanBeNull]
        public static Wave ActiveWave(this World world, long currentMillis) {
            // Integer division drops the fraction, so 2999 ms elapsed counts as second 2; wave
            // StartsAfter is compared in seconds.
            var shiftSeconds = world.TimeShift(currentMillis) / 1000;
            var waveFilter = new Func<Wave, bool>(w => w.StartsAfter <= shiftSeconds);
            // The last wave by start time that has begun is active; null before the first wave
            // starts.
            return world.Hive.SpawnWaves.OrderBy(w => w.StartsAfter).LastOrDefault(waveFilter);
        }
        
        [CanBeNull]
        public static Stage ActiveStage(this World world, long currentMillis) {
            var shiftSeconds = world.TimeShift(currentMillis) / 1000;
            var stages = world.Hive.Stages.OrderBy(s => s.StartsAfter).ToList();
            // Both bounds are inclusive, so in a second where one stage ends and the next starts
            // the earlier stage wins; null when no window covers the second.
            return stages.FirstOrDefault(s => s.StartsAfter <= shiftSeconds && s.EndsAfter >= shiftSeconds);
        }
        
        [CanBeNull]
        public static Wave NextWave(this World world, long currentMillis) {
            var current = world.ActiveWave(currentMillis);
            // With no active wave, including before the first one starts, there is no next wave.
            if (current != null) {
                var waves = world.Hive.SpawnWaves.OrderBy(w => w.StartsAfter).ToList();
                var index = waves.FindIndex(w => w.Id == current.Id);
                if (-1 != index) {
                    var nextIndex = index + 1;
                    // Holds only while nextIndex is within the list, so the last wave has no
                    // successor.
                    if (!(waves.Count - 1 < nextIndex)) {
                        return waves[nextIndex];
                    }
                }
            }
            
            return null;
        }

        [CanBeNull]
        public static Stage NextStageDef(this World world, long currentMillis, Stage currentOpt = null) {
            // A passed stage is used instead of the time-based lookup, so successive calls can
            // walk the stage list from it.
            var current = currentOpt ?? world.ActiveStage(currentMillis);
            if (current != null) {
                var stages = world.Hive.Stages.OrderBy(w => w.StartsAfter).ToList();
                var index = stages.FindIndex(s => s.Id == current.Id);
                if (-1 != index) {
                    var nextIndex = index + 1;
                    if (!(stages.Count - 1 < nextIndex)) {
                        return stages[nextIndex];
                    }
                }
            }
            return null;
        }

        [CanBeNull]
        public static Stage PreviousStageDef(this World world, long currentMillis, Stage currentOpt = null) {
            var current = currentOpt ?? world.ActiveStage(currentMillis);
            if (current != null) {
                var stages = world.Hive.Stages.OrderBy(w => w.StartsAfter).ToList();
                var index = stages.FindIndex(s => s.Id == current.Id);
                if (-1 != index) {
                    var prevIndex = index - 1;
                    // The first stage has no predecessor and gets null.
                    if (prevIndex >= 0 && !(stages.Count - 1 < prevIndex)) {
                        return stages[prevIndex];
                    }
                }
            }
            return null;
        }

        public static World Occlude(this World world, OccludeArgs args) {
            // Null collections are treated as empty, so the result always holds lists.
            var actors = world.Actors != null ? world.Actors.ToList() : new List<Actor>();
            var items = world.Items != null ? world.Items.ToList() : new List<WorldItem>();
            var boxes = world.Boxes != null ? world.Boxes.ToList() : new List<DropBox>();
            var traps = world.Traps != null ? world.Traps.ToList() : new List<TrapHook>();
            var sprays = world.Sprays != null ? world.Sprays.ToList() : new List<SprayDraw>();
                    
            var occludeActors = actors
                .Where(actor => {
                    // The viewer's own actor is kept unconditionally, even if dead or without
                    // orientation.
                    if (actor != null && actor.Identity == args.Identity) {
                        return true;
                    } else if (actor != null && actor.Orientation != null && !actor.Dead()) {
                        var position = actor.Orientation.Position;
                        // Others must be alive and within Distance, except the ally, which is kept
                        // at any distance; e.g. with Distance 100 an ally 500 away stays.
                        var distanceFilter = Position.Distance(args.Origin, position) <= args.Distance || actor.Identity == args.AllyIdentity;
                        // When ActivePlayers is given, every other actor, the ally included, must
                        // also be listed there.
                        if (args.ActivePlayers != null) {
                            return distanceFilter && args.ActivePlayers.Contains(actor.Identity);
                        } return distanceFilter;
                    } return false;
                })
                .ToList();

            var occludeItems = items
                .NotNull()
                .Where(item => {
                    var position = item.Orientation.Position;
                    return Position.Distance(args.Origin, position) <= args.ItemsDistance;
                })
                .ToList();
            
            var occludeBoxes = boxes
                .NotNull()
                .Where(box => {
                    var position = box.Orientation.Position;
                    // Boxes also need content; empty ones are dropped even when near.
                    return Position.Distance(args.Origin, position) <= args.ItemsDistance && !box.IsEmpty();
                })
                .ToList();

            var occludeTraps = traps
                .NotNull()
                .Where(trap => {
                    var position = trap.Position;
                    return Position.Distance(args.Origin, position) <= args.ItemsDistance;
                })
                .ToList();

            var occludeSprays = sprays
                .NotNull()
                .Where(spray => {
                    var position = spray.Position;
                    return Position.Distance(args.Origin, position) <= args.ItemsDistance;
                })
                .ToList();
            
            // Effects are filtered by the kept actors, so this runs after the actor filter.
            var occludeEffects = world.OccludeEffects(occludeActors, args.CurrentMillis);

            // Only these six collections are filled; other World members are not carried over.
            return new World {
                Actors = occludeActors,
                Items = occludeItems,
                Boxes = occludeBoxes,
                Traps = occludeTraps,
                Effects = occludeEffects,
                Sprays = occludeSprays
            };
        }

        /// <summary>
        /// Returns identities of actors within distance of the source, the source itself included
        /// at distance 0; unlike Occlude, dead actors are not excluded. An absent source or one
        /// without orientation gives an empty list.
        /// </summary>
        public static List<byte> Nearby(this World world, byte identity, float distance) {
            var occludeActors = new List<byte>();
            var source = world.Actors.FirstOrDefault(a => a.Identity == identity);
            if (source != null && source.Orientation != null) {
                var origin = source.Orientation.Position;
                occludeActors = world.Actors
                    .Where(actor => {
                        if (actor != null && actor.Orientation != null) {
                            var position = actor.Orientation.Position;
                            return Position.Distance(origin, position) <= distance;
                        } return false;
                    })
                    .Select(actor => actor.Identity)
                    .ToList();
            }
            return occludeActors;
        }
        
        private static List<Effect> OccludeEffects(this World world, List<Actor> actors, long currentMillis) {
            var result = new List<Effect>();
            var effects = world.Effects != null ? world.Effects.ToList() : new List<Effect>();
            effects.ForEach(e => {
                // Only effects on kept actors whose Id has an effect definition survive.
                if (actors.Any(a => a.Identity == e.Identity)) {
                    var effectDef = world.SettingsDef.Effects.FirstOrDefault(def => def.Id == e.Id);
                    if (effectDef != null) {
                        var endsAt = e.CreatedAt + effectDef.Duration;
                        // Copy receives the remaining time, clamped at 0: CreatedAt 10000,
                        // Duration 3000, now 12000 passes 1000.
                        result.Add(e.Copy(Math.Max(endsAt - currentMillis, 0)));
                    }
                }
            });
            return result;
        }
    }

    public struct OccludeArgs {
        /// <summary>
        /// Chaining to this() zero-initializes the struct so its auto-properties can be assigned in
        /// the constructor.
        /// </summary>
        public OccludeArgs(
            Position origin,
            float distance,
            float itemsDistance,
            byte identity,
            byte allyIdentity,
            List<byte> activePlayers,
            long currentMillis) : this() {
            Origin = origin;
            Distance = distance;
            ItemsDistance = itemsDistance;
            Identity = identity;
            AllyIdentity = allyIdentity;
            ActivePlayers = activePlayers;
            CurrentMillis = currentMillis;
        }
        
        public Position Origin { get; private set; }
        public float Distance { get; private set; }
        public float ItemsDistance { get; private set; }
        public byte Identity { get; private set; }
        public byte AllyIdentity { get; private set; }
        public List<byte> ActivePlayers { get; private set; }
        public long CurrentMillis { get; private set; }
    }
}
