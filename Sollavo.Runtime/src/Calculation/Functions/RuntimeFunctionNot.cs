/*
 * Computes NOT: each boolean visited replaces the bool state, so the last one wins, and GetResult
 * returns its negation through the context; for example, NOT(TRUE) gives FALSE.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Calculates runtime NOT values.
    /// </summary>
    [FunctionMetadata(FunctionNameID.NOT)]
    public class RuntimeFunctionNot : CurryingVisitorResolvedBool<bool>, IRuntimeFunction
    {
        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, bool value)
        {
            return CurryState.Create(value, this);
        }

        public override Variant GetResult(IRuntimeFunctionContext context, bool state)
        {
            return context.CreateValue(!state);
        }
    }
}
