/*
 * Gives true only for the not-available error; any other error code returns the base's default
 * result, as do the values the base handles.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Isna)]
    public class RuntimeFunctionIsna : CurryTrueFalseTest, IRuntimeFunction 
    {
        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, CalcValueError value)
        {
            if (value == CalcValueError.NotAvailable)
                return TrueValue;
            else
                return _defaultValue;
            
        }
    }
}
