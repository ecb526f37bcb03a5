/*
 * A function called with a runtime context and Variant arguments, returning one Variant.
 */
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public interface IRuntimeFunction
    {
        Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments );
    }
}
