/*
 * Holds fixed name prefixes for spray and trap hook objects; both start with wx: and end with a
 * colon.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace ObvaRix.Mars.Engine.Models.World
{
    public static class SprayDrawDefines
    {
        public const string NamePrefix = "wx:spray:";
    }
    
    public static class TrapHookDefines
    {
        public const string NamePrefix = "wx:traphook:";
    }
}
