/*
 * Inherits all of its behaviour from RuntimeFunctionAcol and is registered under its own function
 * metadata id.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(443)]
    public class RuntimeFunctionXacol : RuntimeFunctionAcol, IRuntimeFunction
    {
    }
}
