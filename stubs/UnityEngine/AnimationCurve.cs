// Part of the Unity engine stand-in: UnityEngine.AnimationCurve, keys of time and value.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationCurve
    {
        private readonly SortedList<float, float> keys = new SortedList<float, float>();

        public int AddKey(float time, float value)
        {
            if (keys.ContainsKey(time))
            {
                return -1;
            }

            keys.Add(time, value);
            return keys.IndexOfKey(time);
        }
    }
}
