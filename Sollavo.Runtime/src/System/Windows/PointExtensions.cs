/*
 * Adds an ordering and integer conversions for WPF points.
 */
using Sollavo.Core.Layout;

namespace System.Windows
{
    public static class PointExtensions
    {
        /// <summary>
        /// Points are ordered by Y first and X second, like reading order: (5,1) comes before
        /// (0,2).
        /// </summary>
        public static int CompareTo(this Point left, Point right)
        {
            if (left.Y == right.Y)
            {
                if (left.X == right.X)
                {
                    return 0;
                }

                if (left.X < right.X)
                {
                    return -1;
                }

                return 1;
            }

            if (left.Y < right.Y)
            {
                return -1;
            }

            return 1;
        }

        public static PointInt ToPointInt(this Point point)
        {
            // The cast truncates toward zero, so (1.9, -1.9) becomes (1, -1).
            return new PointInt((int)point.X, (int)point.Y);
        }

        public static PointInt ToPointInt(this Point point, MidpointRounding roundingMode)
        {
            // Convert.ToInt32 throws OverflowException if the rounded value is outside int range.
            int x = Convert.ToInt32(Math.Round(point.X, 0, roundingMode));
            int y = Convert.ToInt32(Math.Round(point.Y, 0, roundingMode));

            return new PointInt(x, y);
        }
    }
}
