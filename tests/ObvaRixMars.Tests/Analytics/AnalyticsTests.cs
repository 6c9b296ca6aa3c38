/*
 * Checks the end-of-match numbers for one player: place, the Exp, Soft and Honor sums, and Rating.
 * Each is computed from a Tracker of counters and a Kills record. Kills gets its players from a
 * fake provider and its times from a settable clock. Each test records kills at chosen millisecond
 * times by setting the clock before each Track call, then compares the results with fixed numbers.
 * The clock is left at a final time before the reward calls.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Analytics;
using Xunit;

namespace ObvaRix.Mars.Tests.Analytics
{
    public class AnalyticsTests
    {
        /// <summary>
        /// Gives Kills fixed answers: how many players there are, whether the match is coop, and
        /// one alive flag that IsAllyAlive returns for every identity.
        /// </summary>
        private class Actors : Kills.IActorsProvider
        {
            public int Count { get; set; }

            public bool IsCoop { get; set; }

            public bool AllyAlive { get; set; }

            public bool IsAllyAlive(byte identity) => AllyAlive;
        }

        /// <summary>
        /// Kills reads time only through CurrentMillis, so setting Now before a call fixes the
        /// millisecond that call sees.
        /// </summary>
        private class Clock : Kills.ITimeProvider
        {
            public long Now { get; set; }

            public long CurrentMillis() => Now;
        }

        private readonly Clock clock = new Clock();

        /// <summary>
        /// xUnit builds a new instance for each fact, so the clock and this tracker start empty in
        /// every test.
        /// </summary>
        private readonly Tracker tracker = new Tracker();

        /// <summary>
        /// Every match built here has the ally-alive flag set, which the coop test relies on.
        /// </summary>
        private Kills NewKills(int count, bool coop = false) =>
            new Kills(0, new Actors { Count = count, IsCoop = coop, AllyAlive = true }, clock);

        /// <summary>
        /// The clock is set before Track so the kill is recorded at that time; every kill in these
        /// tests passes the same third argument.
        /// </summary>
        private void Kill(Kills kills, long at, byte killer, byte target)
        {
            clock.Now = at;
            kills.Track(killer, target, "2001");
        }

        private int HonorOf(byte identity, Kills kills) => new Honor().Apply(identity, tracker, kills).SumOf();

        [Fact]
        public void RewardsOfAPlayerComeFromTrackerAndKills()
        {
            var kills = NewKills(4);
            Kill(kills, 60000, 1, 2);
            Kill(kills, 120000, 4, 3);
            Kill(kills, 200000, 1, 4);
            // The reward calls below read the clock at 250000 ms, after the last kill at 200000.
            clock.Now = 250000;
            tracker.Increment(1, Keys.Damage, 1500);
            tracker.Increment(1, Keys.Damage, 1000);
            tracker.Increment(1, Keys.Take, 3);
            tracker.Increment(1, Keys.Assemble);

            // Place 1 of 4 with 2 kills, 2500 damage and 250 s alive.
            Assert.Equal(1, kills.PositionOf(1));
            Assert.Equal(34, new Exp().Apply(1, tracker, kills).SumOf());
            Assert.Equal(18, new Soft().Apply(1, tracker, kills).SumOf());
            Assert.Equal(5, HonorOf(1, kills));
            // The pair passed is the place and the player count, here 1 of 4, which the test
            // expects to give 20.
            Assert.Equal(20, Rating.Calculate(kills.PositionOf(1), kills.ActorsCount));
        }

        [Fact]
        public void HonorGradesFollowPlaceShareKillsDamageAndLifeTime()
        {
            var kills = NewKills(4);
            Kill(kills, 30000, 3, 1);
            Kill(kills, 60000, 4, 3);
            Kill(kills, 200000, 2, 4);

            // Place 4 of 4, fell first without moving or taking anything.
            Assert.Equal(0, HonorOf(1, kills));
            // Place 3 of 4 (three quarters of the places) with one kill.
            Assert.Equal(2, HonorOf(3, kills));
            // Place 2 of 4 (half of the places) with one kill and 200 s alive.
            Assert.Equal(3, HonorOf(4, kills));

            var other = NewKills(4);
            Kill(other, 10000, 2, 1);
            Kill(other, 240000, 2, 3);
            // Place 2 with two kills and 240 s alive.
            Assert.Equal(4, HonorOf(2, other));
            // Last place, but moved and took a position.
            tracker.Increment(1, Keys.Distance, 60);
            tracker.Increment(1, Keys.Position);
            // Player 1 is last here too; the only change from a zero grade is the distance and
            // position counters just added.
            Assert.Equal(1, HonorOf(1, other));
        }

        [Fact]
        public void CoopSecondPlaceCountsAsFirstWhileTheAllyLives()
        {
            var kills = NewKills(3, true);
            Kill(kills, 60000, 1, 3);
            Kill(kills, 90000, 1, 2);

            // Player 2 was the second of three to be killed, yet reads as place 1, because the
            // fake reports the ally as alive.
            Assert.Equal(1, kills.PositionOf(2));
            // First place in coop earns the top honour without a kill.
            Assert.Equal(5, HonorOf(2, kills));
        }

        [Fact]
        public void RatingOfLargeMatchesChecksTopPlacesBeforeTheLastTwo()
        {
            // Each call is place then player count: 5 of 6 and 8 of 8 lose points, while 7 of 10
            // and 4 of 7 gain.
            Assert.Equal(-5, Rating.Calculate(5, 6));
            Assert.Equal(-10, Rating.Calculate(8, 8));
            Assert.Equal(5, Rating.Calculate(7, 10));
            Assert.Equal(10, Rating.Calculate(4, 7));
        }
    }
}
