/*
 * Text arguments give false, while the base, which is constructed with true, handles all other
 * values.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Isnontext)]
    public class RuntimeFunctionIsnontext : CurryValueWithSimpleReturn<bool>, IRuntimeFunction 
    {
        public RuntimeFunctionIsnontext()
        : base(true)
        {
        }

        /// <summary>
        /// A single cached false state per function instance is returned for every text argument.
        /// </summary>
        private readonly CurryState<bool> _falseValue = CurryState.SimpleReturn(false);
        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, string value)
        {
            return _falseValue;
        }
    }
}
