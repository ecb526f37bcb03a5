/*
 * Converts WPF Rect values, which hold doubles, into RectFloat or RectInt by narrowing or rounding
 * each of X, Y, Width and Height.
 */
using System.Windows;
using Sollavo.Core.Layout;

namespace System.Windows
{
    public static class RectExtensions
    {
        public static RectFloat ToRectFloat(this Rect instance)
        {
            return new RectFloat(
                Convert.ToSingle(instance.X),
                Convert.ToSingle(instance.Y),
                Convert.ToSingle(instance.Width),
                Convert.ToSingle(instance.Height));
        }

        public static RectInt ToRectInt(this Rect instance)
        {
            // Convert.ToInt32 rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4. Values
            // outside the int range throw OverflowException.
            return new RectInt(
                Convert.ToInt32(instance.X),
                Convert.ToInt32(instance.Y),
                Convert.ToInt32(instance.Width),
                Convert.ToInt32(instance.Height));
        }

        public static RectInt ToRectInt(this Rect instance, MidpointRounding roundingMode)
        {
            // Math.Round applies the chosen mode first, so AwayFromZero turns 2.5 into 3 before
            // the conversion.
            var x = Convert.ToInt32(Math.Round(instance.X, 0, roundingMode));
            var y = Convert.ToInt32(Math.Round(instance.Y, 0, roundingMode));
            var width = Convert.ToInt32(Math.Round(instance.Width, 0, roundingMode));
            var height = Convert.ToInt32(Math.Round(instance.Height, 0, roundingMode));

            return new RectInt(x, y, width, height);
        }
    }
}
