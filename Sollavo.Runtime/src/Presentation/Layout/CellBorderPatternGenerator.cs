/*
 * Turns a cell border style into a repeating sequence of drawn and blank segments and records
 * their total length as the repeat width. The short overload supplies default lengths to the full
 * one. The full overload runs a lazy iterator once into a list and then sums that list's widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
    class CellBorderPatternGenerator
    {
        public ICellBorderPattern CreatePattern(CellBorderStyle style)
        {
            // Defaults: dot and space are 1/32 inch, dash is 3/32 inch, and the hair style's dot
            // and gap are 1/96 inch each.
            return CreatePattern(style, Dimension.FromInches(1.0 / 32.0), Dimension.FromInches(3.0 / 32.0), Dimension.FromInches(1.0 / 32.0), Dimension.FromInches(1.0 / 96.0), Dimension.FromInches(1.0 / 96.0));
        }

        public ICellBorderPattern CreatePattern(CellBorderStyle style, Dimension dot, Dimension dash, Dimension space, Dimension smallDot, Dimension smallSpace)
        {
            // ToList runs the iterator exactly once, so Segments and the width sum below see the
            // same sequence. An unsupported style throws here, during that enumeration.
            var pattern = new CellBorderPattern { Segments = GenerateWidths(style, dot, dash, space, smallDot, smallSpace).ToList() };
            // The sum starts from zero, so CellBorderStyle.None, which yields no segments, gets a
            // zero repeat width. A dash-space pattern with the defaults repeats
            // every 3/32 + 1/32 = 1/8 inch.
            pattern.RepeatWidth = pattern.Segments.Select(w => w.Item2).Aggregate(Dimension.FromInches(0.0), (a, b) => a + b);
            return pattern;
        }

        /// <summary>
        /// Each tuple is (drawn, length): true marks an inked stretch and false a gap. Styles that
        /// share a case yield identical segments.
        /// </summary>
        private static IEnumerable<Tuple<bool, Dimension>> GenerateWidths(CellBorderStyle style, Dimension dot, Dimension dash, Dimension space, Dimension smallDot, Dimension smallSpace)
        {
            switch (style)
            {
                case CellBorderStyle.None:
                    yield break;

                // Solid styles yield one drawn segment of dash length, so repeating it gives an
                // unbroken line.
                case CellBorderStyle.ThinSolid:
                case CellBorderStyle.MediumSolid:
                case CellBorderStyle.ThickSolid:
                case CellBorderStyle.Double:
                    // SOLID TYPE LINES:  ( NOTE: does not handle DOUBLE width multiplier!!! )
                    yield return Tuple.Create(true, dash);
                    yield break;

                // Hair uses the small dot and small space, giving a 1/96 + 1/96 = 1/48 inch repeat
                // with the defaults.
                case CellBorderStyle.Hair:
                    // DOT-SPACE ( hair )  SMALLER DOT USED HERE
                    yield return Tuple.Create(true, smallDot);
                    yield return Tuple.Create(false, smallSpace);
                    yield break;

                case CellBorderStyle.ThinDash:
                case CellBorderStyle.MediumDash:
                    // DASH-SPACE ( same for both thin and medium dash )
                    yield return Tuple.Create(true, dash);
                    yield return Tuple.Create(false, space);
                    yield break;

                case CellBorderStyle.ThinDot:
                    // DOT-SPACE
                    yield return Tuple.Create(true, dot);
                    yield return Tuple.Create(false, space);
                    yield break;

                // Any style not listed, including integer values outside the enum, throws
                // ArgumentOutOfRangeException when the sequence is first enumerated.
                default:
                    throw new ArgumentOutOfRangeException("style");
            }
        }
    }
}
