/*
 * Carries the list of compact map objects for transport and expands it into one MapObject per
 * child.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models;

namespace ObvaRix.Mars.Models.Map
{
    [ProtoContract]
    public class MapObjectsWrapper : ICompactSerializable, IJsonSerializable
    {
        /// <summary>
        /// The index restarts at 0 for each compact entry, and each id is the prefab name, a colon
        /// and the child's index. A "rock" entry with three children gives rock:0, rock:1 and
        /// rock:2, and two entries with the same prefab name produce the same ids. Each child's
        /// position and rotation are combined into one Orientation.
        /// </summary>
        public static List<MapObject> Unpack(List<CompactMapObject> mapObjects)
        {
            List<MapObject> results = new List<MapObject>();
            mapObjects.ForEach(o =>
            {
                int postfix = 0;
                o.Children.ForEach(c =>
                {
                    string id = $"{o.PrefabName}:{postfix}";
                    Engine.Models.Packets.Orientation orientation =
                        new Engine.Models.Packets.Orientation(c.Position, c.Rotation);
                    results.Add(new MapObject(id, o.PrefabName, o.BufferSize, orientation, c.Scale));
                    postfix++;
                });
            });
            return results;
        }

        [UsedImplicitly, JsonConstructor]
        private MapObjectsWrapper()
        {
        }

        public MapObjectsWrapper(List<CompactMapObject> mapObjects)
        {
            MapObjects = mapObjects;
        }

        [JsonProperty("map_objects"), ProtoMember(1)]
        public List<CompactMapObject> MapObjects { get; private set; }
    }
}
