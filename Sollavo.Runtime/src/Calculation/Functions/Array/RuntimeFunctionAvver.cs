/*
 * Forwards everything to ArrayVer.Call with the flag false, the counterpart of
 * RuntimeFunctionAhver, which passes true.
 */
using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(1038)]
    public class RuntimeFunctionAvver : IRuntimeFunction
    {

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return ArrayVer.Call(context, arguments, false);
        }
    }
}
