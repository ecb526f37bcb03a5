/*
 * Gives true for any boolean argument, whether it is true or false; every other value is left to
 * the CurryTrueFalseTest base.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Islogical)]
    public class RuntimeFunctionIslogical : CurryTrueFalseTest, IRuntimeFunction
    {
        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, bool value)
        {
            return TrueValue;
        }
    }
}
