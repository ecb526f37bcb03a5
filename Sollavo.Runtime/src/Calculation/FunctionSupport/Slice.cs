/*
 * Builds ISlice objects from text or index lists and applies them to strings. ParseSimple tries
 * the "start..end..stride" form first, then the bracketed "[a,b,c]" list, and returns null when
 * neither fits. The Create overloads pick the slice class by argument type, and SliceText hands
 * the work to SlicerVisitor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// Contains static functions for constructing and evaluating ISlices.
    /// </summary>
    public static class Slice
    {
        /// <summary>
        /// Accepts "n", "n..m" or "n..m..s", with no spaces. Start and end may be negative, but the
        /// stride may not. For example, "-3..5..2" gives the groups "-3", "5" and "2".
        /// </summary>
        static readonly Regex _sliceRange =
            new Regex(
                @"^(-?\d+)(?:\.\.(-?\d+)(?:\.\.(\d+))?)?$",
                RegexOptions.None, Constants.RegexTimeout);

        /// <summary>
        /// Group 2 repeats, so each element after the first becomes one of its captures. For
        /// example, "[1,-2,3]" gives group 1 the capture "1" and group 2 the captures "-2" and "3".
        /// </summary>
        static readonly Regex _sliceSet =
            new Regex(
                @"^\[(-?\d+)(?:,(-?\d+))*\]$",
                RegexOptions.None, Constants.RegexTimeout);

        /// <summary>
        /// Slices the text.
        /// </summary>
        public static string SliceText(IRuntimeFunctionContext context, ISlice slice, string text)
        {
            var result = SlicerVisitor.Slice(context, slice, text).TryAsString;
            // A slice result that cannot be read as a string becomes an empty string rather than
            // an error.
            if (!result.IsSuccess)
            {
                return string.Empty;
            }
            return result.Value;
        }

        /// <summary>
        /// Parses the simple.
        /// </summary>
        /// <param name="slice">The slice.</param>
        public static ISlice ParseSimple(string slice)
        {
            var m = _sliceRange.Match(slice);
            if (m.Success)
            {
                string start = m.Groups[1].Value;
                string end = m.Groups[2].Value;
                string stride = m.Groups[3].Value;
                // An optional group that did not take part in the match has an empty Value, so
                // these tests tell which form matched.
                if (!string.IsNullOrEmpty(stride))
                {
                    return Create(int.Parse(start), int.Parse(end), int.Parse(stride));
                }
                else if (!string.IsNullOrEmpty(end))
                {
                    return Create(int.Parse(start), int.Parse(end), 1);
                }
                else
                {
                    return Create(int.Parse(start));
                }
            }

            m = _sliceSet.Match(slice);

            if (m.Success)
            {
                CaptureCollection cc1 = m.Groups[1].Captures;
                CaptureCollection cc2 = m.Groups[2].Captures;
                // Group 1 holds the first element, so putting its capture ahead of group 2's keeps
                // the written order.
                return Create(cc1.Cast<Capture>().Concat(cc2.Cast<Capture>()).Select(c => int.Parse(c.Value)));
            }

            // Input such as "1,2" without brackets, or with spaces, reaches this line.
            return null;
        }

        /// <summary>
        /// Creates a index ISlice.
        /// </summary>
        public static ISlice Create(int idx)
        {
            return new SimpleSlice(idx);
        }

        /// <summary>
        /// Create a range ISlice.
        /// </summary>
        public static ISlice Create(int start, int end, int stride=1)
        {
            return new RangeSlice(start, end, stride);
        }

        /// <summary>
        /// Creates a set ISlice.
        /// </summary>
        public static ISlice Create(IEnumerable<Variant> indexSet)
        {
            return new SetSlice(indexSet);
        }
        /// <summary>
        /// Creates a set ISlice.
        /// </summary>
        public static ISlice Create(IEnumerable<int> indexSet)
        {
            return new SimpleSetSlice(indexSet);
        }
        /// <summary>
        /// Create a lambda expression ISlice.
        /// </summary>
        public static ISlice CreateLambda(bool returnSingleValue, Variant lambda)
        {
            return new LambdaSlice(returnSingleValue, lambda);
        }
    }
}
