// Stand-in for UnityEngine.Random (Unity engine stand-in): System.Random behind Unity's ranges.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        /// <summary>The maximum is excluded, as in Unity; an empty range gives the minimum.</summary>
        public static int Range(int min, int max)
        {
            lock (Source)
            {
                return max <= min ? min : Source.Next(min, max);
            }
        }

        /// <summary>Both ends are included, as in Unity.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        public static float value
        {
            get
            {
                lock (Source)
                {
                    return (float) Source.NextDouble();
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                var angle = value * 2f * Mathf.PI;
                var radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
