using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Models.World
{
    using EngineWorld = ObvaRix.Mars.Engine.Models.World.World;

    /// <summary>
    /// Holds the latest world of the match, as each frame from the room replaces it, and tells the
    /// interface what changed for an actor since it last asked.
    /// </summary>
    public class WorldProvider
    {
        public static WorldProvider Instance { get; } = new WorldProvider();

        private readonly Dictionary<byte, string> dolls = new Dictionary<byte, string>();
        private readonly Dictionary<byte, string> inventories = new Dictionary<byte, string>();
        private readonly Dictionary<byte, string> weapons = new Dictionary<byte, string>();

        [CanBeNull]
        public EngineWorld CurrentWorld { get; set; }

        [CanBeNull]
        public Actor FindActor(byte identity)
        {
            return CurrentWorld?.FindActor(identity);
        }

        /// <summary>
        /// Ground items within radius of the position, measured on the ground plane.
        /// </summary>
        public List<Item> FindItems(Vector3 position, float radius)
        {
            var items = CurrentWorld?.Items ?? new List<WorldItem>();
            return items.Where(i => null != i?.Orientation && Near(i.Orientation.Position.ToVector(), position, radius))
                .Cast<Item>()
                .ToList();
        }

        public List<DropBox> FindBoxes(Vector3 position, float radius)
        {
            var boxes = CurrentWorld?.Boxes ?? new List<DropBox>();
            return boxes.Where(b => null != b?.Orientation && Near(b.Orientation.Position.ToVector(), position, radius))
                .ToList();
        }

        public bool IsActorDollChanged(Actor actor)
        {
            var doll = (actor.Doll ?? new List<DollItem>())
                .Select(d => $"{d.DollType}:{d.Item?.Id}:{d.Item?.CurrentClipSize}");
            return Changed(dolls, actor.Identity, string.Join("|", doll));
        }

        /// <summary>
        /// With withClips, a change of an item's clip counts as well as an item coming or going.
        /// </summary>
        public bool IsActorInventoryChanged(Actor actor, bool withClips)
        {
            var inventory = (actor.Inventory ?? new List<Item>())
                .Select(i => withClips ? $"{i.Id}:{i.CurrentClipSize}" : i.Id);
            return Changed(inventories, actor.Identity, string.Join("|", inventory));
        }

        public bool IsActiveWeaponChanged([CanBeNull] Actor actor)
        {
            if (null == actor)
            {
                return false;
            }

            return Changed(weapons, actor.Identity, $"{actor.ActiveWeapon?.Id}:{actor.ActiveWeapon?.CurrentClipSize}");
        }

        private static bool Near(Vector3 at, Vector3 position, float radius)
        {
            return new Vector2(at.x - position.x, at.z - position.z).magnitude <= radius;
        }

        private static bool Changed(Dictionary<byte, string> seen, byte identity, string current)
        {
            string previous;
            if (seen.TryGetValue(identity, out previous) && previous == current)
            {
                return false;
            }

            seen[identity] = current;
            return true;
        }
    }
}
