// Part of the Unity engine stand-in: UnityEngine.AnimationCurve, keys of time and value; Evaluate
// interpolates linearly between them.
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

        public float Evaluate(float time)
        {
            if (keys.Count == 0)
            {
                return 0f;
            }

            for (var i = 0; i < keys.Count; i++)
            {
                if (time <= keys.Keys[i])
                {
                    if (i == 0)
                    {
                        return keys.Values[0];
                    }

                    var t = (time - keys.Keys[i - 1]) / (keys.Keys[i] - keys.Keys[i - 1]);
                    return Mathf.Lerp(keys.Values[i - 1], keys.Values[i], t);
                }
            }

            return keys.Values[keys.Count - 1];
        }
    }
}
