/*
 * Exercises each engine action on its own against the small world that CoreWorld's Build sets up,
 * with actors 1 and 2 and items known by id. A test attaches Listen to the action's trigger,
 * dispatches through Engine.Dispatch or the Take helper, and then checks the world, the doll slots
 * read with Slot, the per-actor counts in engine.Tracker and the payloads Listen collected.
 * Actions with a duration are expected to fire their trigger twice, first with a Start state and,
 * once PlayerLoop.StepFor has run past their time, with a Complete state.
 */
namespace ObvaRix.Mars.Tests.Engine
{
    using System.Collections.Generic;
    using System.Linq;
    using ObvaRix.Mars.Engine.Analytics;
    using ObvaRix.Mars.Engine.Core.Actions;
    using ObvaRix.Mars.Engine.Core.Reducers;
    using ObvaRix.Mars.Engine.Core.Triggers;
    using ObvaRix.Mars.Engine.Models.Packets;
    using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
    using ObvaRix.Mars.Engine.Models.World;
    using UnityEngine;
    using Xunit;
    using static CoreWorld;
    using Items = ObvaRix.Mars.Engine.Models.Packets.Items;

    /// <summary>
    /// Each action through Engine.Dispatch: the world changes as its reducer says and its trigger fires.
    /// Timed actions finish on the player loop.
    /// </summary>
    public class CoreActionTests
    {
        [Fact]
        public void TakeMovesTheItemIntoTheInventoryAndEquipsIt()
        {
            var engine = Build();
            // The listener is attached before the take so that this take's result is the single
            // payload checked below.
            var taken = Listen(engine.GetTrigger<TakeTrigger>().Listener);

            engine.Take(1, "rifle");

            Assert.DoesNotContain(engine.World.Items, i => i.Id == "rifle");
            // Taking a weapon also equips it: both the actor's ActiveWeapon and the doll's weapon
            // slot are expected to hold it.
            Assert.Equal("rifle", engine.World.FindActor(1).ActiveWeapon.Id);
            Assert.Equal("rifle", engine.Slot(1, ActorDefines.DollWeapon).Item.Id);
            Assert.Equal(TakeReducer.ResultApply, Assert.Single(taken).Result);
            // The tracker counts per actor and key, so one take by actor 1 reads as 1.
            Assert.Equal(1, engine.Tracker.Get(1, Keys.Take));
        }

        [Fact]
        public void TakeOfHealthAtFullHealthIsRefusedAndLeavesItOnTheGround()
        {
            var engine = Build();
            var taken = Listen(engine.GetTrigger<TakeTrigger>().Listener);

            // Actor 1 is at full health in this world, so the health item is refused with
            // ResultMaxHealth instead of being applied.
            engine.Take(1, "hp");

            Assert.Equal(TakeReducer.ResultMaxHealth, Assert.Single(taken).Result);
            Assert.Contains(engine.World.Items, i => i.Id == "hp");
        }

        [Fact]
        public void EquipFillsTheSlotAndTheActiveWeapon()
        {
            var engine = Build();
            engine.Take(1, "rifle", "rifle2");
            // Listening starts only after both takes, so Assert.Single below sees just the equip
            // dispatched here.
            var equipped = Listen(engine.GetTrigger<EquipTrigger>().Listener);

            // rifle2 replaces the rifle that the first take put in the weapon slot.
            engine.Dispatch(new EquipAction(1, ActorDefines.DollWeapon, "rifle2"));

            Assert.Equal("rifle2", engine.Slot(1, ActorDefines.DollWeapon).Item.Id);
            Assert.Equal("rifle2", engine.World.FindActor(1).ActiveWeapon.Id);
            Assert.True(Assert.Single(equipped).Success);
        }

        [Fact]
        public void DropPutsTheItemInANewBoxAndRefillsItsSlot()
        {
            var engine = Build();
            // med2, taken last, is the one the drop below empties from the consumable slot; med1,
            // still in the inventory, is what must refill it.
            engine.Take(1, "med1", "med2");
            var dropped = Listen(engine.GetTrigger<DropTrigger>().Listener);

            engine.Dispatch(new DropAction(1, new List<string> { "med2" }, false));

            var box = Assert.Single(engine.World.Boxes);
            Assert.Equal("med2", Assert.Single(box.Items).Id);
            Assert.Equal(2, box.Orientation.Position.x);
            // The trigger carries the id of the box the drop created, the same one now in
            // World.Boxes.
            Assert.Equal(box.Id, Assert.Single(dropped).DropBoxId);
            Assert.Equal("med1", engine.Slot(1, ActorDefines.DollConsumable).Item.Id);
        }

        [Fact]
        public void ConsumeHealsAfterItsTimeAndRefillsTheSlot()
        {
            var engine = Build();
            engine.Take(1, "med1", "med2");
            var actor = engine.World.FindActor(1);
            // Health 50 leaves room for the heal; the expected 80 means one medkit restores 30 in
            // this world.
            actor.Health = 50;
            var consumed = Listen(engine.GetTrigger<ConsumeTrigger>().Listener);

            engine.Dispatch(new ConsumeAction(1, Items.Consume.Start, "med2"));
            // 1.2 s of loop time runs past the consume duration; the heal and the Complete state
            // only appear after it.
            PlayerLoop.StepFor(1.2f);

            Assert.Equal(80, actor.Health);
            // The consumed med2 leaves the inventory, and med1, the only item left, moves into the
            // emptied slot.
            Assert.Equal("med1", Assert.Single(actor.Inventory).Id);
            Assert.Equal("med1", engine.Slot(1, ActorDefines.DollConsumable).Item.Id);
            Assert.Equal(new[] { Items.Consume.Start, Items.Consume.Complete }, consumed.Select(c => c.State));
        }

        [Fact]
        public void ThrowMovesTheGrenadeToTheBufferAndExplodesAfterItsDelay()
        {
            var engine = Build();
            engine.Take(1, "gren");
            var actor = engine.World.FindActor(1);
            var thrown = Listen(engine.GetTrigger<ThrowTrigger>().Listener);
            var exploded = Listen(engine.GetTrigger<ExplodeTrigger>().Listener);

            engine.Dispatch(new ThrowAction(1, "gren", new Position(1, 0, 0), 0));

            // Right after the throw the grenade has moved from the inventory to the
            // ThrowableBuffer and nothing has exploded yet; the blast waits for the loop.
            Assert.Empty(actor.Inventory);
            Assert.Equal("gren", Assert.Single(actor.ThrowableBuffer).Id);
            Assert.True(Assert.Single(thrown).Success);
            Assert.Empty(exploded);

            PlayerLoop.StepFor(1.2f);

            Assert.Empty(actor.ThrowableBuffer);
            // Actor 2 falls from the 100 it starts with to 50, so the grenade deals 50 here, and
            // the trigger lists it as the only target.
            Assert.Equal(50, engine.World.FindActor(2).Health);
            Assert.Equal(new byte[] { 2 }, Assert.Single(exploded).Targets);
        }

        [Fact]
        public void TrapArmsAfterItsSetupAndRefillsTheTrapSlot()
        {
            var engine = Build();
            // The rifle is taken first so the test can check that arming a trap leaves the weapon
            // slot alone.
            engine.Take(1, "rifle", "trap1", "trap2");
            var trapped = Listen(engine.GetTrigger<TrapTrigger>().Listener);

            engine.Dispatch(new TrapAction(1, Items.Trap.Start, "trap1", new Position(1, 0, 0)));
            PlayerLoop.StepFor(1.2f);

            Assert.Equal("trap1", Assert.Single(engine.World.Traps).ItemId);
            // trap1 is used up by the arming and trap2, the other trap in the inventory, refills
            // the trap slot.
            Assert.Equal("trap2", engine.Slot(1, ActorDefines.DollTrap).Item.Id);
            Assert.Equal("rifle", engine.Slot(1, ActorDefines.DollWeapon).Item.Id);
            Assert.Equal(new[] { Items.Trap.Start, Items.Trap.Complete }, trapped.Select(t => t.State));
        }

        [Fact]
        public void ExplodeOfATrapDamagesTheTargetsAndRemovesTheTrap()
        {
            var engine = Build();
            // The hook is put straight into World.Traps, tied to trap1, actor 1 and (1, 0, 0), so
            // no TrapAction has to run first.
            engine.World.Traps.Add(new TrapHook("hook", "trap1", 1, new Position(1, 0, 0)));
            var target = engine.World.FindActor(2);
            // At 40 health the trap's 50 damage kills actor 2, which is what makes a KillTrigger
            // payload appear.
            target.Health = 40;
            var exploded = Listen(engine.GetTrigger<ExplodeTrigger>().Listener);
            var kills = Listen(engine.GetTrigger<KillTrigger>().Listener);

            engine.Dispatch(new ExplodeAction(1, "hook", new Position(1, 0, 0), new byte[] { 2 }));

            Assert.Empty(engine.World.Traps);
            Assert.True(target.Dead());
            Assert.Equal(50, Assert.Single(exploded).Damage);
            var kill = Assert.Single(kills);
            // The kill is credited to actor 1, the hook's actor, with the trap item as what
            // killed.
            Assert.Equal((1, 2, "trap1"), (kill.Killer, kill.Target, kill.Item.Id));
        }

        [Fact]
        public void ExplodeOverATargetAlreadyKilledCountsNoSecondKill()
        {
            var engine = Build();
            engine.World.Traps.Add(new TrapHook("hook", "trap1", 1, new Position(1, 0, 0)));
            // KillAction takes the target first, so actor 2 is already dead, credited to actor 3,
            // before the blast reaches it.
            engine.Dispatch(new KillAction(2, 3));
            var kills = Listen(engine.GetTrigger<KillTrigger>().Listener);

            engine.Dispatch(new ExplodeAction(1, "hook", new Position(1, 0, 0), new byte[] { 2 }));

            Assert.Empty(kills);
            // Hitting an already dead target gives actor 1 neither a KillTrigger payload nor a
            // Kill count.
            Assert.Equal(0, engine.Tracker.Get(1, Keys.Kill));
        }

        [Fact]
        public void AssembleOfTheConsumableSpendsResourcesAndItsCount()
        {
            var engine = Build();
            var actor = engine.World.FindActor(1);
            // Resources 5 and 2 are expected to become 3 and 1, so this consumable costs 2 of the
            // first and 1 of the second.
            actor.Resource1 = 5;
            actor.Resource2 = 2;
            var assembled = Listen(engine.GetTrigger<AssembleTrigger>().Listener);

            engine.Dispatch(new AssembleAction(1, Items.Assemble.Start, "c1"));
            PlayerLoop.StepFor(1.2f);

            var medkit = Assert.Single(actor.Inventory);
            // The assembled item's definition is looked up through the Db and is expected to be
            // 2000.
            Assert.Equal("2000", engine.Db.FindItemDef(medkit).Id);
            Assert.Equal(medkit.Id, engine.Slot(1, ActorDefines.DollConsumable).Item.Id);
            Assert.Equal((3, 1), (actor.Resource1, actor.Resource2));
            // Besides resources, one assembly also spends the consumable's count kept on the first
            // actor of the Db's hive.
            Assert.Equal(1, engine.Db.Hive.Actors[0].Consumables[0].Count);
            Assert.Equal(1, engine.Tracker.Get(1, Keys.AssembleConsumable));
            Assert.Equal(new[] { Items.Assemble.Start, Items.Assemble.Complete }, assembled.Select(a => a.State));
        }

        [Fact]
        public void SprayDrawsAfterASecondOfQuiet()
        {
            var engine = Build();
            var sprayed = Listen(engine.GetTrigger<SprayTrigger>().Listener);

            // The Complete state comes only after 1.2 s of loop time, past the second of quiet the
            // test name gives.
            engine.Dispatch(new SprayAction(1, Items.Spray.Start, new Position(2, 0, 2)));
            PlayerLoop.StepFor(1.2f);

            var spray = Assert.Single(engine.World.Sprays);
            // The recorded spray keeps actor 1 as emitter and the x of the position sent, 2.
            Assert.Equal((1, 2f), (spray.Emitter, spray.Position.x));
            Assert.Equal(new[] { Items.Spray.Start, Items.Spray.Complete }, sprayed.Select(s => s.State));
        }

        [Fact]
        public void DisarmCompletesAfterASecond()
        {
            var engine = Build();
            var disarmed = Listen(engine.GetTrigger<DisarmTrigger>().Listener);

            engine.Dispatch(new DisarmAction(1, Items.Disarm.Start, "hook"));
            PlayerLoop.StepFor(1.2f);

            // Only the trigger's Start then Complete states are checked here, with 1.2 s past the
            // one second the name gives.
            Assert.Equal(new[] { Items.Disarm.Start, Items.Disarm.Complete }, disarmed.Select(d => d.State));
        }

        [Fact]
        public void MeleeHitsTheNearTargetWithTheMeleeDamage()
        {
            var engine = Build();
            var hits = Listen(engine.GetTrigger<ProjectileTrigger>().Listener);

            engine.Dispatch(new MeleeAction(1, 2));

            // 100 minus the 25 melee damage leaves 75; the hit payload's Health field holds the
            // damage, 25, not the health left.
            Assert.Equal(75, engine.World.FindActor(2).Health);
            var hit = Assert.Single(hits);
            Assert.Equal((1, 2, 25), (hit.Emitter, hit.Target, hit.Health));
            Assert.Equal(1, engine.Tracker.Get(1, Keys.Hit));
        }

        [Fact]
        public void ProjectileBufferSpendsAShotAndDamagesTheTarget()
        {
            var engine = Build();
            engine.Take(1, "rifle");
            var hits = Listen(engine.GetTrigger<ProjectileTrigger>().Listener);
            var shot = new Projectile(Projectile.Actor, 2, new Position(1, 0, 0));

            engine.Dispatch(new ProjectileBufferAction(1, new ProjectilesBuffer(new[] { shot })));

            // One rifle shot takes 100 down to 80, a damage of 20.
            Assert.Equal(80, engine.World.FindActor(2).Health);
            // The clip is expected at 4 after one shot, so the rifle starts with 5 rounds here.
            Assert.Equal(4, engine.World.FindActor(1).ActiveWeapon.CurrentClipSize);
            Assert.Equal(20, Assert.Single(hits).Health);
            // The Damage key sums the damage actor 1 has dealt, 20 after this one hit.
            Assert.Equal(20, engine.Tracker.Get(1, Keys.Damage));
        }

        [Fact]
        public void TheLastRoundOfAClipHitsAndAnEmptyClipRaisesNoclip()
        {
            var engine = Build();
            engine.Take(1, "rifle");
            // A clip of 1 makes the first shot the last round, which still hits.
            engine.World.FindActor(1).ActiveWeapon.CurrentClipSize = 1;
            var noclips = Listen(engine.GetTrigger<NoclipTrigger>().Listener);
            var shot = new Projectile(Projectile.Actor, 2, new Position(1, 0, 0));

            engine.Dispatch(new ProjectileBufferAction(1, new ProjectilesBuffer(new[] { shot })));
            Assert.Equal(80, engine.World.FindActor(2).Health);
            Assert.Empty(noclips);

            // With the clip at 0 the second shot deals nothing, health stays 80, the clip stays at
            // 0 and a single NoclipTrigger fires.
            engine.Dispatch(new ProjectileBufferAction(1, new ProjectilesBuffer(new[] { shot })));
            Assert.Equal(80, engine.World.FindActor(2).Health);
            Assert.Equal(0, engine.World.FindActor(1).ActiveWeapon.CurrentClipSize);
            Assert.Single(noclips);
        }

        [Fact]
        public void OrientationMovesTheActorAndTracksTheDistance()
        {
            var engine = Build();
            var orientation = new Orientation(new Position(3, 0, 4), Rotation.Zero);

            engine.Dispatch(new OrientationAction(1, orientation));

            // Assert.Same expects the reducer to store the very Orientation object dispatched.
            Assert.Same(orientation, engine.World.FindActor(1).Orientation);
            // The Distance key grows by the length moved: from the origin to (3, 0, 4) is √(9 +
            // 16) = 5.
            Assert.Equal(5, engine.Tracker.Get(1, Keys.Distance));
        }

        [Fact]
        public void PositionTeleportsTheActor()
        {
            var engine = Build();
            var moved = Listen(engine.GetTrigger<PositionTrigger>().Listener);

            engine.Dispatch(new PositionAction(2, new Position(5, 0, 5)));

            Assert.Equal(5, engine.World.FindActor(2).Orientation.Position.z);
            // The PositionTrigger payload is just the identity of the actor moved, here 2.
            Assert.Equal(2, Assert.Single(moved));
        }

        [Fact]
        public void KillForcesTheDeath()
        {
            var engine = Build();
            var kills = Listen(engine.GetTrigger<KillTrigger>().Listener);

            engine.Dispatch(new KillAction(2, 1));

            Assert.True(engine.World.FindActor(2).Dead());
            var kill = Assert.Single(kills);
            Assert.Equal((1, 2), (kill.Killer, kill.Target));
            // A forced kill carries no item, unlike the trap kill above.
            Assert.Null(kill.Item);
        }

        [Fact]
        public void DynamicDropsTheRuleItemsIntoTheWorld()
        {
            var engine = Build();
            var dropped = Listen(engine.GetTrigger<DynamicTrigger>().Listener);

            engine.Dispatch(new DynamicAction(2, new Position(1, 0, 0)));

            var items = Assert.Single(dropped).Items;
            Assert.Equal(2, items.Count);
            // The rule used here yields two items, and each one the trigger reports must also be
            // in World.Items.
            Assert.All(items, item => Assert.Contains(item, engine.World.Items));
        }
    }
}
