/*
 * Implements a one-argument array function that returns the transpose of its input. The curried
 * base class collects the argument into the IValueArray state, and the calculated-return visitor
 * then calls ReturnFunction to wrap that state in an ArrayViewTranspose. Empty and padding
 * arguments skip the base special-value handling and go to a sticky empty state instead.
 */
namespace Sollavo.Runtime.Calculation.Functions.Array
{
    using System;

    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.FunctionSupport;
    using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;

    [FunctionMetadata(411)]
    public class RuntimeFunctionAtranspose : CurryArray<IValueArray>, IRuntimeFunction
    {
        public RuntimeFunctionAtranspose() : base(
            CurryArgument.Assign,
            CurryResult.InvalidValue,
            CurryVisitor.CalculatedReturn<IValueArray>(ReturnFunction))
        {
        }

        public override CurryState<IValueArray> VisitSpecial(IRuntimeFunctionContext context, IValueArray state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Empty:
                case VariantTypeCode.Padding:
                    return CurryState.StickyEmptyValue(state);
            }

            // Any other special type falls back to the base class handling.
            return base.VisitSpecial(context, state, specialType);
        }

        private static Variant ReturnFunction(IRuntimeFunctionContext context, IValueArray state)
        {
            var view = new ArrayViewTranspose(state);
            return RuntimeValueProxy.Proxy.CreateValue(view);
        }
    }
}
