/*
 * Gives true for every error value, whatever its code; all other values are handled by the
 * CurryTrueFalseTest base.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Iserror)]
    public class RuntimeFunctionIserror : CurryTrueFalseTest, IRuntimeFunction
    {
        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, CalcValueError value)
        {
            return TrueValue;
        }
    }
}
