/*
 * Converts a finishing place and a player count into a rating change. Matches with 2 to 5 players
 * use fixed tables, and any other count falls through to a general table.
 */
namespace ObvaRix.Mars.Engine.Analytics
{
    public static class Rating
    {
        /// <summary>
        /// For example, Calculate(2, 3) returns 20, and Calculate(4, 5) returns −5.
        /// </summary>
        public static int Calculate(int position, int actors)
        {
            if (2 == actors)
            {
                return Calculate2(position, actors);
            }

            if (3 == actors)
            {
                return Calculate3(position, actors);
            }

            if (4 == actors)
            {
                return Calculate4(position, actors);
            }

            if (5 == actors)
            {
                return Calculate5(position, actors);
            }

            return CalculateAny(position, actors);
        }

        /// <summary>
        /// In a duel every place except 1st loses 10 points.
        /// </summary>
        private static int Calculate2(int position, int actors)
        {
            if (1 == position)
            {
                return 10;
            }

            return -10;
        }

        /// <summary>
        /// A place outside 1 to 3 returns 0.
        /// </summary>
        private static int Calculate3(int position, int actors)
        {
            if (1 == position)
            {
                return 30;
            }

            if (2 == position)
            {
                return 20;
            }

            if (3 == position)
            {
                return -10;
            }

            return 0;
        }

        private static int Calculate4(int position, int actors)
        {
            if (1 == position)
            {
                return 20;
            }

            if (2 == position)
            {
                return 15;
            }

            if (3 == position)
            {
                return 10;
            }

            if (4 == position)
            {
                return -10;
            }

            return 0;
        }

        /// <summary>
        /// Places 4 and 5 lose points, and any place outside 1 to 5 returns 0.
        /// </summary>
        private static int Calculate5(int position, int actors)
        {
            if (1 == position)
            {
                return 30;
            }

            if (2 == position)
            {
                return 20;
            }

            if (3 == position)
            {
                return 15;
            }

            if (4 == position)
            {
                return -5;
            }

            if (5 == position)
            {
                return -10;
            }

            return 0;
        }

        /// <summary>
        /// This table covers player counts of 6 and more, and also fewer than 2. The checks run in
        /// order, so the first match wins.
        /// </summary>
        private static int CalculateAny(int position, int actors)
        {
            if (1 == position)
            {
                return 30;
            }

            if (2 == position)
            {
                return 20;
            }

            if (3 == position)
            {
                return 15;
            }

            // With 6 players, 4th place is also second-to-last, but this check comes first, so the
            // result is +10 and not −5.
            if (4 == position && (6 == actors || 7 == actors))
            {
                return 10;
            }

            if (4 == position && actors >= 8)
            {
                return 5;
            }

            // Places 4 to 6 earn 5 points only in matches of 8 or more players.
            if (5 == position && actors >= 8)
            {
                return 5;
            }

            if (6 == position && actors >= 8)
            {
                return 5;
            }

            // With 7 players, 6th place reaches this check and loses 5.
            if (position == actors - 1)
            {
                return -5;
            }

            if (position == actors)
            {
                return -10;
            }

            // A middle place that no check above catches, such as 7th of 10, earns 5.
            return 5;
        }
    }
}
