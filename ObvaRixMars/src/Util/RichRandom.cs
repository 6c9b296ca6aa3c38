using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class RichRandom
    {
        /// <summary>
        /// The maximum is included.
        /// </summary>
        public static int NextRange(int min, int max)
        {
            return Random.Range(min, max + 1);
        }

        /// <summary>
        /// The transform's forward turned by a random angle around the vertical.
        /// </summary>
        public static Vector3 RandomDirection(Transform transform)
        {
            return Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * transform.forward;
        }
    }
}
