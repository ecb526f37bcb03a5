using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implements Function 204 - the USDOLLAR function
    /// </summary>
    [FunctionMetadata(204)]
    public class RuntimeFunctionUsdollar : IRuntimeFunction
    {
        /// <summary>
        /// Excel specific call implementation that does housekeeping and calls the CLR implementation stated in Implementation.
        /// </summary>
        /// <param name="context">The calculation context.</param>
        /// <param name="arguments">The evaluated function arguments.</param>
        /// <returns>
        /// Variant value.
        /// </returns>
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // USDOLLAR accepts one or two arguments. A valid call still only returns the
            // not-implemented result.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function USDOLLAR");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            else
            {
                return this.Implementation(context, arguments);
            }
        }

        /// <summary>
        /// Implementation - carries out the actual work performed by this function.
        /// </summary>
        /// <param name="context">Calculation context.</param>
        /// <param name="arguments">Function arguments.</param>
        /// <returns>Calculated function value</returns>
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // No argument is evaluated. Every call that passes the count check gets the same
            // not-implemented result.
            return RuntimeValueProxy.HandleNotImplemented("USDOLLAR not implemented");
        }
    }
}
