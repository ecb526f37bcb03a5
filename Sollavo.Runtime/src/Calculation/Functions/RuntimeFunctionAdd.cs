/*
 * Implements binary addition by passing a two-double delegate to CurryDoubleBinarySpecial, which
 * handles the arguments; Implementation only sums the two doubles it receives, so 2 and 3 give 5.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(1000)]
    public class RuntimeFunctionAdd : CurryDoubleBinarySpecial, IRuntimeFunction
    {
        public RuntimeFunctionAdd() : base(Implementation) { }

        private static double Implementation(double argLeft, double argRight)
        {
            return argLeft + argRight;
        }
    }
}
