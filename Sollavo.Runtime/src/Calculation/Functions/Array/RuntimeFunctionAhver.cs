/*
 * Passes its context and arguments unchanged to ArrayVer.Call with the flag true;
 * RuntimeFunctionAvver makes the same call with false.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(1039)]
    public class RuntimeFunctionAhver : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return ArrayVer.Call(context, arguments, true);
        }
    }
}
