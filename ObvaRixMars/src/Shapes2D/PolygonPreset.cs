using UnityEngine;
    
namespace Shapes2D
{
    /// <summary> Common and preset polygon shapes. </summary>
    public enum PolygonPreset
    {
        /// <summary>
        /// Custom takes the first slot, value 0. So a default or unset field means Custom rather
        /// than Triangle.
        /// </summary>
        Custom,
        Triangle,
        Diamond,
        Pentagon,
        Hexagon,
        Heptagon,
        Octagon,
        Nonagon,
        Decagon,
        Hendecagon,
        Dodecagon,
        Star,
        Arrow
    }
}
