// Part of the Unity engine stand-in: UnityEngine.LayerMask, a set of layers as bits. The layer names are
// Unity's built-in ones, then the ones NameToLayer meets first, in the free slots.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> Names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
        };

        public int value { get; set; }

        public static int NameToLayer(string layerName)
        {
            var index = Names.IndexOf(layerName);
            if (index < 0 && Names.Count < 32)
            {
                Names.Add(layerName);
                index = Names.Count - 1;
            }

            return index;
        }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
