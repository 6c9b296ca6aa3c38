/*
 * Both methods accept an action and return without running it.
 */
using System;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class WxDebug
    {
        public static void Apply(Action action)
        {
        }
        public static void NetApply(Action action)
        {
        }
    }
}
