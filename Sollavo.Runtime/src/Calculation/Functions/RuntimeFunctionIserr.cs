/*
 * Gives true for any error value except the not-available error, which, like non-error values,
 * falls back to the base's default result.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Iserr)]
    public class RuntimeFunctionIserr : CurryTrueFalseTest, IRuntimeFunction
    {
        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, CalcValueError value)
        {
            if (value != CalcValueError.NotAvailable)
                return TrueValue;
            else
                return _defaultValue;
        }
    }
}
