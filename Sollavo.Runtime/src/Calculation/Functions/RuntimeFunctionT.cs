/*
 * Implements T, which returns a text argument unchanged and passes an error argument on as the
 * result. Every other kind of value is left to the base class, which is constructed with an empty
 * string.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(130)]
    public class RuntimeFunctionT : CurryValueWithSimpleReturn<string>, IRuntimeFunction
    {
        public RuntimeFunctionT() : base(string.Empty)
        {
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, string value)
        {
            return CurryState.SimpleReturn(value);
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, CalcValueError value)
        {
            return CurryState.ReturnError(state, value);
        }
    }
}
