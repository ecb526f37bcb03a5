/*
 * Reports TrueValue when the visited argument arrives as an IReference; any other value kind falls
 * through to the CurryTrueFalseTest base behaviour.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(105)]
    public class RuntimeFunctionIsref : CurryTrueFalseTest
    {
        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, IReference reference)
        {
            return TrueValue;
        }
    }
}
