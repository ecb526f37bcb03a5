using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Values
{
    //-------------------------------------------------------------//
    public class SortAndGroupValueComparison : FuzzyNumericValueComparison
    {
        /// <summary>
        /// Double dispatch on both operands; only the mixed special-with-other cases are overridden
        /// here, and every other pair keeps the fuzzy numeric comparison of the base class.
        /// </summary>
        public static Int32 Compare(IRuntimeFunctionContext context, Variant left, Variant right)
        { return left.Accept(context, right, Visitor); }

        /// <summary>
        /// Public and settable, so reassigning it changes how every static Compare call compares.
        /// </summary>
        public static SortAndGroupValueComparison Visitor = new SortAndGroupValueComparison();

        //-------------------------------------------------------------//
        protected SortAndGroupValueComparison() { }

        /// <summary>
        /// When the left value is special and the right is a number, a special string goes after
        /// the number, and any other special value goes before it.
        /// </summary>
        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, double arg2)
        {
            // The CompareTo function was modified to sort SOLLAVO "Empty" value as a Number which
            // sorts it before text. CompareFuzzyLittleEndian did not do this.
            if (arg1 == VariantTypeCode.String || arg1 == VariantTypeCode.String)
                return 1;

            // Preserve old behaviour that (unset = 0 <-> Empty < all) etc.
            return -1;
        }

        //-------------------------------------------------------------//
        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, string arg2)
        {
            // The same rule as with numbers: a special string compares greater and any other
            // special value compares less.
            if (arg1 == VariantTypeCode.String || arg1 == VariantTypeCode.String)
                return 1;

            // Preserve old behaviour that (unset = 0 <-> Empty < all) etc.
            return -1;
        }

        //-------------------------------------------------------------//
        public override int VisitSpecial(IRuntimeFunctionContext context, string arg1, VariantTypeCode arg2)
        {
            if (arg2 == VariantTypeCode.String || arg2 == VariantTypeCode.String)
                return -1;
            // Preserve old behaviour that (unset = 0 <-> Empty < all) etc.
            return 1;
        }

        //-------------------------------------------------------------//
        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, int arg2)
        {
            if (arg1 == VariantTypeCode.String || arg1 == VariantTypeCode.String)
                return 1;

            // Preserve old behaviour that (unset = 0 <-> Empty < all) etc.
            return -1;
        }

        //-------------------------------------------------------------//
        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, DateTime arg2)
        {
            // Dates are turned into OLE Automation numbers so they sort with the other numbers;
            // for example noon on 1 Jan 1900 becomes 2.5.
            if (arg1 == VariantTypeCode.String || arg1 == VariantTypeCode.String)
                return 1;
            else
                return Visit(context, arg1, arg2.ToOADate());
        }

        //-------------------------------------------------------------//
        public override int Visit(IRuntimeFunctionContext context, VariantTypeCode arg1, decimal arg2)
        {
            if (arg1 == VariantTypeCode.String || arg1 == VariantTypeCode.String)
                return 1;
            // Preserve old behaviour that (unset = 0 <-> Empty < all) etc.
            return -1;
        }

        //------------------------------------------------------------//
        public override int VisitSpecial(IRuntimeFunctionContext context, double arg1, VariantTypeCode arg2)
        {
            // The mirror of the special-left cases: the sign is reversed so Compare(a,b) equals
            // -Compare(b,a).
            if (arg2 == VariantTypeCode.String || arg2 == VariantTypeCode.String)
                return -1;
            // Preserve old behaviour that (unset = 0 <-> Empty < all) etc.
            return 1;
        }

        //------------------------------------------------------------//
        public override int VisitSpecial(IRuntimeFunctionContext context, int arg1, VariantTypeCode arg2)
        {
            if (arg2 == VariantTypeCode.String || arg2 == VariantTypeCode.String)
                return -1;
            // Preserve old behaviour that (unset = 0 <-> Empty < all) etc.
            return 1;
        }

        //------------------------------------------------------------//
        public override int VisitSpecial(IRuntimeFunctionContext context, DateTime arg1, VariantTypeCode arg2)
        {
            if (arg2 == VariantTypeCode.String || arg2 == VariantTypeCode.String)
                return -1;
            // Preserve old behaviour that (unset = 0 <-> Empty < all) etc.
            return 1;
        }

        //------------------------------------------------------------//
        public override int VisitSpecial(IRuntimeFunctionContext context, decimal arg1, VariantTypeCode arg2)
        {
            if (arg2 == VariantTypeCode.String || arg2 == VariantTypeCode.String)
                return -1;
            // Preserve old behaviour that (unset = 0 <-> Empty < all) etc.
            return 1;
        }
    }; // End of class
} // End of namespace
