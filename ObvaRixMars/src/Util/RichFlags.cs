/*
 * Bitwise flag tests and updates for enums, plus a layer-membership check on a LayerMask.
 */
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class RichFlags
    {
        public static bool Has<T>(this T flags, T flag) where T : struct
        {
            // The boxing casts require T to be an enum backed by int; any other type throws
            // InvalidCastException at runtime.
            int flagsValue = (int)(object)flags;
            int flagValue = (int)(object)flag;
            return (flagsValue & flagValue) != 0;
        }

        public static void Set<T>(ref this T flags, T flag) where T : struct
        {
            int flagsValue = (int)(object)flags;
            int flagValue = (int)(object)flag;
            flags = (T)(object)(flagsValue | flagValue);
        }

        public static void Unset<T>(ref T flags, T flag) where T : struct
        {
            int flagsValue = (int)(object)flags;
            int flagValue = (int)(object)flag;
            flags = (T)(object)(flagsValue & ~flagValue);
        }

        public static bool Contains(LayerMask mask, int layer)
        {
            // OR-ing in the layer's bit leaves the mask unchanged only if that bit is already set.
            // For example, layer 8 tests bit 256.
            return mask == (mask | (1 << layer));
        }
    }
}
