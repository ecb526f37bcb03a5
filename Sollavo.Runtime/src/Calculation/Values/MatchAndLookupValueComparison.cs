/*
 * Adjusts the fuzzy numeric comparer for lookup-style searches wherever one side is a value known
 * only by its VariantTypeCode. Compare sends the left value through the shared Visitor with the
 * right value as state. The overrides here decide those mixed cases, and every other pair falls to
 * the inherited rules. A type-code value ranks below numbers, dates, decimals and strings, except
 * that a string ranks below a Boolean type code.
 */
using System;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Values
{
    public class MatchAndLookupValueComparison : FuzzyNumericValueComparison
    {
        public new static int Compare(IRuntimeFunctionContext context, Variant left, Variant right)
        {
            /*
             * For use by the MATCH and LOOKUP functions. This comparison defines the lowest value to be exact text string
             * then spreadsheet-style empties. It can be optimized for both the assumptions about the data and by using
             * exact string comparison rather than fuzzy string comparison to get a small performance gain.
             */
            return left.Accept(context, right, Visitor);
        }

        /// <summary>
        /// Protected, so callers go through the static Compare and the shared Visitor instance
        /// rather than constructing their own.
        /// </summary>
        protected MatchAndLookupValueComparison()
        {
        }

        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, double arg2)
        {
            return -1;
        }

        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, string arg2)
        {
            return -1;
        }

        public override int VisitSpecial(IRuntimeFunctionContext context, string arg1, VariantTypeCode arg2)
        {
            // For a string first and a type code second, only Boolean ranks above the string; any
            // other type code ranks below it.
            switch (arg2)
            {
                case VariantTypeCode.Boolean:
                    return -1;
                default:
                    return 1;
            }
        }

        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, int arg2)
        {
            return -1;
        }

        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, DateTime arg2)
        {
            switch (arg1)
            {
                case VariantTypeCode.Boolean:
                    return -1;
                default:
                    // A date compares as its OLE Automation serial number through the double
                    // overload, which also returns -1, so a non-Boolean type code still ranks
                    // below any date.
                    return Visit(context, arg1, arg2.ToOADate());
            }
        }

        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, decimal arg2)
        {
            return -1;
        }

        /// <summary>
        /// These mirror the overloads above: a double, int, DateTime or decimal first ranks above
        /// any type code second, so swapping the arguments flips the sign for these pairs.
        /// </summary>
        public override int VisitSpecial(IRuntimeFunctionContext context, double arg1, VariantTypeCode arg2)
        {
            return 1;
        }

        public override int VisitSpecial(IRuntimeFunctionContext context, int arg1, VariantTypeCode arg2)
        {
            return 1;
        }

        public override int VisitSpecial(IRuntimeFunctionContext context, DateTime arg1, VariantTypeCode arg2)
        {
            return 1;
        }

        public override int VisitSpecial(IRuntimeFunctionContext context, decimal arg1, VariantTypeCode arg2)
        {
            return 1;
        }

        public static MatchAndLookupValueComparison Visitor = new MatchAndLookupValueComparison();
    }
}
