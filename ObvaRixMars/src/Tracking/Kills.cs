/*
 * Keeps one shared kill log for the current match and derives each player's finish position, kill
 * count, killer and lifetime from it. Refresh starts a match by clearing the log and storing the
 * start time and the actor map. Track then appends one timed record per kill. Before any Refresh,
 * startsAt is 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Tracking
{
    public class Kills
    {
        private static Kills instance;
        public static Kills Instance => instance ?? (instance = new Kills());

        private long startsAt;
        private Dictionary<byte, Actor> currentActors;
        
        private class KillDef
        {
            public KillDef(byte killer, byte target, long at)
            {
                Killer = killer;
                Target = target;
                At = at;
            }

            public byte Killer { get; private set; }
            public byte Target { get; private set; }
            public long At { get; private set; }
        }
        
        private readonly List<KillDef> history = new List<KillDef>();

        private Kills() { }

        public void Refresh(long at, Dictionary<byte, Actor> actors)
        {
            history.Clear();
            startsAt = at;
            // Holds the caller's dictionary rather than a copy, so ActorsCount follows later
            // changes to it.
            currentActors = actors;
        }

        public void Track(byte killer, byte target)
        {
            history.Add(new KillDef(killer, target, RichTime.UnixTime()));
        }

        public int PositionOf(byte identity)
        {
            var hitsOrder = history.OrderBy(def => def.At).ToList();
            var index = hitsOrder.FindIndex(def => def.Target == identity);

            // With 10 actors, the first target in time order gets 10 and the second gets 9. A
            // player who is never targeted gets 10 minus the number of records, for example 7
            // after three kills.
            return -1 == index ? currentActors.CountSafe() - hitsOrder.CountSafe() : currentActors.CountSafe() - index;
        }

        public int KillsOf(byte identity)
        {
            return history.Count(def => def.Killer == identity);
        }

        public byte KillerOf(byte identity)
        {
            var def = history.FirstOrDefault(item => item.Target == identity);
            // Returns 0 when no record targets this player.
            return (byte)(def?.Killer ?? 0);
        }

        public long LifeTimeOf(byte identity)
        {
            var def = history.FirstOrDefault(item => item.Target == identity);
            // A player with no death record is measured up to now, so a survivor's lifetime keeps
            // growing.
            var at = def?.At ?? RichTime.UnixTime();

            return at - startsAt;
        }

        public int ActorsCount => currentActors.CountSafe();
    }
}
