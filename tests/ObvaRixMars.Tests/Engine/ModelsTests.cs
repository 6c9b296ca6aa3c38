/*
 * Checks the engine's model layer against JSON fixtures read from the Data folder beside the test
 * binaries. It covers Db lookups of item and actor defs, the first world that WorldDefines.Inflate
 * builds, and round trips of packets through the compact binary form. The hive and settings
 * fixtures are parsed once into static fields that every test reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using Xunit;

namespace ObvaRix.Mars.Tests.Engine
{
    public class ModelsTests
    {
        /// <summary>
        /// Paths resolve against AppContext.BaseDirectory, so the fixtures must be copied into the
        /// build output's Data folder.
        /// </summary>
        private static T Read<T>(string name) where T : IJsonSerializable
        {
            return Json.FromJson<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name)));
        }

        /// <summary>
        /// Static initializers run once, before the class is first used, so a missing or malformed
        /// file fails the type's initialization and with it every test here.
        /// </summary>
        private static readonly Mars.Engine.Models.Hive Hive = Read<Mars.Engine.Models.Hive>("Hive.json");

        private static readonly SettingsDef Settings = Read<SettingsDef>("Settings.json");

        [Fact]
        public void DbReadFromJsonFindsItemAndActorDefs()
        {
            var db = new Db(Hive, Settings);

            // FindItemDef takes a placed item's id and resolves it to that item's def. An unknown
            // id yields null instead of throwing.
            var itemDef = db.FindItemDef("i1");
            Assert.Equal("2001", itemDef.Id);
            Assert.Equal(ItemDef.SubtypePistol, itemDef.Subkind);
            Assert.Equal(12, itemDef.StartClip);
            Assert.Null(db.FindItemDef("unknown"));

            var actorDef = db.FindActorDef(2);
            Assert.Equal(100, actorDef.Health);
            Assert.Equal(50, actorDef.MaxArmor);
        }

        [Fact]
        public void InflateBuildsTheFirstWorld()
        {
            // The world is created at 1000, and StartsAt adds a delay from the fixture, which
            // gives 6000.
            var world = WorldDefines.Inflate(Hive, Settings, 1000);

            Assert.Equal(1000, world.CreatedAt);
            Assert.Equal(6000, world.StartsAt());
            // Actor 1 brings its own health, actor 2 gets the default def's.
            Assert.Equal(new[] { 150, 100 }, world.Actors.Select(a => a.Health));
            Assert.Equal(50, world.Actors[1].MaxArmor);
            Assert.Equal(20f, world.FindActor(1).Orientation.Position.z);
            // A clip of 12 equals the StartClip of def 2001 checked in the first test, and the
            // other item starts empty.
            Assert.Equal(new[] { 12, 0 }, world.Items.Select(i => i.CurrentClipSize));
            Assert.Equal(3f, ((WorldItem) world.FindItem("i2")).Orientation.Position.x);
        }

        [Fact]
        public void IdentityPacketCrossesCompactForm()
        {
            var orientation = new Orientation(new Position(1, 2, 3), new Rotation(0, 0, 0, 1), Orientation.Types.Walk);

            // Identity carries the sender (7), the payload's type code and the payload as bytes.
            // GetBytesAs decodes those bytes back into an Orientation.
            var back = Compact.FromCompact<Identity>(Compact.AsCompact(Identity.New(7, Codes.Orientation, orientation)));

            Assert.Equal(7, back.Who);
            Assert.Equal(Codes.Orientation, back.PayloadType);
            var payload = back.GetBytesAs<Orientation>();
            Assert.Equal(3f, payload.Position.z);
            Assert.Equal(1f, payload.Rotation.w);
            Assert.Equal(Orientation.Types.Walk, payload.TypeFlags);
        }

        [Fact]
        public void FrameWrapperCrossesCompactForm()
        {
            var world = WorldDefines.Inflate(Hive, Settings, 1000);
            // An inventory item and a spray give the nested lists content, so their encoding is
            // exercised too.
            world.Actors[0].Inventory.Add(new Item { Id = "i3", CurrentClipSize = 4 });
            world.Sprays = new List<SprayDraw> { new SprayDraw("s1", 2, new Position(5, 0, 6)) };
            // The second argument becomes Timeline.Actors, and the last is the current time,
            // 16000, that Slice is measured from.
            var timeline = TimelineDefines.NewInstance(world, 2, 0, 16000);
            // Codes and packets are parallel lists: the code at each index names the packet at the
            // same index.
            var buffer = new EventsBuffer(new List<byte> { Codes.KillTrigger }, new List<byte[]> { new byte[] { 1, 2 } });

            var back = Compact.FromCompact<FrameWrapper>(Compact.AsCompact(new FrameWrapper(timeline, world, new List<byte> { 1 }, buffer)));

            // The first stage starts 30 s after the world does (6000 + 30000), 20000 ms from now.
            Assert.Equal(20000, back.Timeline.Slice);
            Assert.Equal(2, back.Timeline.Actors);
            Assert.Equal(new[] { 150, 100 }, back.World.Actors.Select(a => a.Health));
            Assert.Equal("i3", back.World.Actors[0].Inventory.Single().Id);
            Assert.Equal(2f, back.World.Items[0].Orientation.Position.z);
            Assert.Equal(6f, back.World.Sprays.Single().Position.z);
            Assert.Equal(new byte[] { 1 }, back.Ready);
            Assert.Equal(Codes.KillTrigger, back.Buffer.Codes.Single());
            Assert.Equal(new byte[] { 1, 2 }, back.Buffer.Packets.Single());
        }

        [Fact]
        public void DbFindsDefsOfAssembledAndDynamicItems()
        {
            var db = new Db(Hive, Settings);
            // The fixture must give actor 1 exactly one formula, or Single throws.
            var formula = db.FetchActorFormulas(1).Single();

            // An assembled item's id carries a generated part and the output def id.
            var assembled = Db.Assemble(formula, new Item { Id = "i1", CurrentClipSize = 2 }, Settings.Items.First(i => i.Id == formula.OutputItemDefId));
            // AssembleIds.Parse splits an assembled id back into its generated part, six
            // characters here, and the output def id.
            var ids = AssembleIds.Parse(assembled.Id);
            Assert.Equal("2001", ids.OutputItemDefId);
            Assert.Equal(6, ids.GeneratedId.Length);
            Assert.Equal(8, assembled.CurrentClipSize);
            // The item overload of FindItemDef resolves an assembled item through the def id
            // embedded in its id.
            Assert.Equal("2001", db.FindItemDef(assembled).Id);

            // A dynamic item brings its own def.
            var dynamicDef = db.FindItemDef(DynamicItems.Armor(5, new Position(0, 0, 0)));
            Assert.Equal(ItemDef.TypeEquipable, dynamicDef.Kind);
            Assert.Equal(5, dynamicDef.Armor);
        }
    }
}
