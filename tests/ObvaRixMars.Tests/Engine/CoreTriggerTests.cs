namespace ObvaRix.Mars.Tests.Engine
{
    using System.Linq;
    using ObvaRix.Mars.Engine.Core.Actions;
    using ObvaRix.Mars.Engine.Core.Triggers;
    using ObvaRix.Mars.Engine.Models.Commons;
    using ObvaRix.Mars.Engine.Models.Packets;
    using ObvaRix.Mars.Engine.Models.World;
    using UniRx;
    using UnityEngine;
    using Xunit;
    using static CoreWorld;
    using Items = ObvaRix.Mars.Engine.Models.Packets.Items;

    /// <summary>
    /// The time-driven triggers, fired from the engine's own trigger loop as the player loop runs.
    /// </summary>
    public class CoreTriggerTests
    {
        [Fact]
        public void StartFiresOnceWhenTheDelayHasPassed()
        {
            using var engine = Build(loopTriggers: true);
            engine.World.ShiftReady(1000, engine.CurrentMillis());
            var started = Listen(engine.GetTrigger<StartTrigger>().Listener);

            // Half a second is short of the 1000 shifted in above, and the further second passes
            // it. Single checks that the trigger fired once over the whole 1.5 s, not once per
            // step.
            PlayerLoop.StepFor(0.5f);
            Assert.Empty(started);

            PlayerLoop.StepFor(1f);
            Assert.Single(started);
        }

        [Fact]
        public void EndNamesTheLastSurvivor()
        {
            using var engine = Build(loopTriggers: true);
            var ended = Listen(engine.GetTrigger<EndTrigger>().Listener);

            engine.Dispatch(new KillAction(2, 1));
            engine.Dispatch(new KillAction(3, 1));
            // The kills are dispatched at once, but the end trigger is only heard after the loop
            // has run for a while.
            PlayerLoop.StepFor(0.5f);

            Assert.Equal(new byte[] { 1 }, ended);
        }

        [Fact]
        public void DeathDropsTheLootAndTheInventoryOfTheDead()
        {
            using var engine = Build(loopTriggers: true);
            // Giving actor 2 an item first means its death has inventory to drop next to any loot.
            engine.Take(2, "rifle");
            var deaths = Listen(engine.GetTrigger<DeathTrigger>().Listener);

            engine.Dispatch(new KillAction(2, 1));
            PlayerLoop.StepFor(0.5f);

            Assert.Equal(new byte[] { 2 }, deaths);
            Assert.Equal("rifle", Assert.Single(Assert.Single(engine.World.Boxes).Items).Id);
            // Both counts are checked because the box and the dynamic items are separate parts of
            // the world.
            Assert.Equal(2, engine.World.Items.Count(i => DynamicItems.IsDynamic(i.Id)));
        }

        [Fact]
        public void StageStartsAndShrinksAndTheSqueezeHurtsWhoIsOutside()
        {
            using var engine = Build(loopTriggers: true);
            var stages = Listen(engine.GetTrigger<StageTrigger>().Listener);
            var squeezes = Listen(engine.GetTrigger<SqueezeTrigger>().Listener);

            PlayerLoop.StepFor(1.5f);

            Assert.Equal(new[] { (StageTrigger.StageTriggerArgs.StateStart, "s1"), (StageTrigger.StageTriggerArgs.StateShrink, "s1") },
                stages.Select(s => (s.State, s.Stage.Id)));
            // First skips emissions that carry no damage, so the test looks at the first squeeze
            // that hurt someone.
            var squeeze = squeezes.First(s => s.SqueezeDamage > 0);
            Assert.Equal(new byte[] { 3 }, squeeze.SqueezeIdentities);
            Assert.Equal(10, squeeze.SqueezeDamage);
            Assert.True(engine.World.FindActor(3).Health < 100);
            Assert.Equal(100, engine.World.FindActor(1).Health);
        }

        [Fact]
        public void SurfaceExplodesTheTrapUnderAnEnemyAfterItsDelay()
        {
            using var engine = Build(loopTriggers: true);
            engine.Take(1, "trap1");
            var exploded = Listen(engine.GetTrigger<ExplodeTrigger>().Listener);

            // Actor 1 lays the trap it took at (1, 0, 0). The expected result is that actor 2 is
            // hurt, not the owner, and that the trap is removed.
            engine.Dispatch(new TrapAction(1, Items.Trap.Complete, "trap1", new Position(1, 0, 0)));
            PlayerLoop.StepFor(1f);

            Assert.Empty(engine.World.Traps);
            Assert.Equal(50, engine.World.FindActor(2).Health);
            Assert.Equal(new byte[] { 2 }, Assert.Single(exploded).Targets);
        }

        [Fact]
        public void WaveBringsTheItemsOfTheLaterWaveAndTheyCanBeTaken()
        {
            using var engine = Build(loopTriggers: true);
            var waves = Listen(engine.GetTrigger<WaveTrigger>().Listener);
            // Each reported wave is dispatched back to the engine as a WaveAction, so the world
            // takes in that wave's items while the loop runs.
            engine.GetTrigger<WaveTrigger>().Listener.Subscribe(wave => engine.Dispatch(new WaveAction(wave)));

            PlayerLoop.StepFor(2.5f);

            Assert.Equal(new[] { "w1", "w2" }, waves.Select(w => w.Id));
            // After both waves exactly one item is present, and it is armor2.
            Assert.Equal("armor2", Assert.Single(engine.World.Items).Id);
            engine.Take(1, "armor2");
            Assert.Equal(30, engine.World.FindActor(1).Armor);
        }
    }
}
