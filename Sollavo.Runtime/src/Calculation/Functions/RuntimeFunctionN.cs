/*
 * Converts a single value to a double; each override maps one argument type to a result and
 * ignores the incoming state.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(131)]
    public class RuntimeFunctionN : CurryingVisitorResolvedDouble<double>
    {
        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, bool value)
        {
            // True becomes 1.0 and false becomes 0.0.
            return !value ? CurryState.SimpleReturn(0.0) : CurryState.SimpleReturn(1.0);
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, System.DateTime value)
        {
            // Dates become their OLE Automation day count via ToOADate, with the fraction giving
            // the time of day, and then take the double path.
            return Visit(context, state, value.ToOADate());
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, double value)
        {
            return CurryState.SimpleReturn(value);
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, string value)
        {
            // All text gives 0.0, even numeric-looking text, because the string is never parsed.
            return CurryState.SimpleReturn(0.0);
        }

        public override CurryState<double> VisitSpecial(IRuntimeFunctionContext context, double state, VariantTypeCode specialType)
        {
            // Error and Empty both collapse to 0.0; other special type codes go to the base
            // visitor.
            switch (specialType)
            {
                case VariantTypeCode.Error:
                case VariantTypeCode.Empty:
                    return CurryState.SimpleReturn(0.0);
                default:
                    return base.VisitSpecial(context, state, specialType);
            }
        }

        protected override CurryState<double> VisitMatrixRangeReference(IRuntimeFunctionContext context, double state, Runtime.Calculation.Reference.IMatrixRangeReference reference)
        {
            // A matrix range reference yields an invalid-value state carrying 0.0 instead of a
            // number.
            return CurryState.InvalidValue(0.0);
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, int value)
        {
            return Visit(context, state, (double)value);
        }
    }
}
