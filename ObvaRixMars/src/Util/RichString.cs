/*
 * String helpers for converting between underscore and camel-case names, capitalizing, combining
 * paths, and dropping leading lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObvaRix.Mars.Util
{
    public static class RichString
    {
        public static string UnderscoreToCamelCase(this string inputString)
        {
            // Each piece between underscores is capitalized and the pieces are joined, so
            // "max_health_bar" gives "MaxHealthBar". Repeated or edge underscores are dropped.
            return inputString.Split(new[] { "_" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1, s.Length - 1))
                .Aggregate(string.Empty, (s1, s2) => s1 + s2);
        }
        public static string CamelCaseToUnderscore(this string inputString)
        {
            return
            inputString.Select
                (
                    (c, i) =>
                    {
                        // Each uppercase letter after the first becomes an underscore plus its
                        // lower case, so "MaxHealth" gives "max_health". A leading capital is only
                        // lowercased.
                        if (i > 0 && char.IsUpper(c))
                            return "_" + char.ToLower(c);

                        if (i == 0 && char.IsUpper(c))
                            return char.ToLower(c).ToString();

                        return char.IsUpper(c)
                        ? string.Concat("_", char.ToLower(c))
                        : c.ToString();
                    }
                ).AsString();
        }

        public static string FirstToUpper(this string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
            {
                return string.Empty;
            }
            // The remaining letters are lowercased too, so "hELLO" gives "Hello".
            if (inputString.Length > 1)
            {
                return char.ToUpper(inputString[0]) + inputString.Substring(1).ToLower();
            }
            return inputString.ToUpper();
        }

        public static string CombineWith(this string s1, string s2)
        {
            return Path.Combine(s1, s2);
        }

        public static string CombineWith(this string s1, params string[] sx)
        {
            var paths = sx.ToList();
            paths.Insert(0, s1);
            // Folds Path.Combine from the left, so "a" with "b" and "c" gives a, b and c joined by
            // the platform separator.
            return paths.Aggregate(Path.Combine);
        }

        public static string StripLines(this string s, int count)
        {
            // \r\n is listed first so that a Windows line break splits once, instead of leaving an
            // empty line between \r and \n.
            const string endOfLine = "\r\n|\r|\n";
            var lines = Regex.Split(s, endOfLine);
            var newLines = lines.Skip(count);
            // Remaining lines are rejoined with the platform line break, whatever endings the
            // input had.
            return string.Join(Environment.NewLine, newLines.ToArray());
        }
    }
}
