/*
 * Returns TrueValue when the visited argument is a string, leaving every other value kind to the
 * CurryTrueFalseTest base.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(127)]
    public class RuntimeFunctionIstext : CurryTrueFalseTest
    {
        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, string value)
        {
            return TrueValue;
        }
    }
}
