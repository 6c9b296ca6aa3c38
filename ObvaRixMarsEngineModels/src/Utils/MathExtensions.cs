namespace ObvaRix.Mars.Engine.Utils
{
    public static class MathExtensions
    {
        /// <summary>
        /// Not clamped: t past 1 goes on past b.
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
