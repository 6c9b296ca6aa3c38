/*
 * Float comparisons within a tolerance, plus rounding and conversion helpers.
 */
using System;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class RichNumber
    {
        /// <summary>
        /// Floats closer than this count as equal.
        /// </summary>
        public const float Epsilon = 0.0001f;

        public static bool IsZeroFloat(this float value)
        {
            // The comparison is strict, so a value exactly Epsilon from zero does not count as
            // zero.
            return Math.Abs(value) < Epsilon;
        }

        public static bool IsEqualsFloat(this float a, float b, float epsilon = Epsilon)
        {
            return Math.Abs(a - b) < epsilon;
        }

        public static bool IsEqual(this Vector2 a, Vector2 b, float epsilon)
        {
            return IsEqualsFloat(a.x, b.x, epsilon) && IsEqualsFloat(a.y, b.y, epsilon);
        }

        public static bool LessOrEquals(this float a, float b, float epsilon = Epsilon)
        {
            // A difference smaller than epsilon counts as equal. For example, 1.00005 is
            // less-or-equal to 1 with the default tolerance.
            return a < b || IsEqualsFloat(a, b, epsilon);
        }

        public static bool GreaterOrEquals(this float a, float b, float epsilon = Epsilon)
        {
            return a > b || IsEqualsFloat(a, b, epsilon);
        }

        /// <summary>
        /// Rounded to the nearest whole number.
        /// </summary>
        public static int ToInt(this float value)
        {
            // Math.Round rounds midpoints to the even neighbour, so 2.5 gives 2 and 3.5 gives 4.
            return (int) Math.Round(value);
        }

        public static int ToInt(this double value)
        {
            return (int) Math.Round(value);
        }

        public static int ToInt(this bool value)
        {
            return value ? 1 : 0;
        }

        public static long ToLong(this double value)
        {
            // Rounds like ToInt, with midpoints to even, but into a long.
            return (long) Math.Round(value);
        }

        public static bool ToBool(this int value)
        {
            return 0 != value;
        }

        /// <summary>
        /// A uniform scale: the value on every axis.
        /// </summary>
        public static Vector3 ToVector3(float value)
        {
            return new Vector3(value, value, value);
        }
    }
}
