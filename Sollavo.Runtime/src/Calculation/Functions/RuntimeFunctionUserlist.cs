using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implements Function 493 - the USERLIST function
    /// </summary>
    [FunctionMetadata(493)]
    public class RuntimeFunctionUserlist : IRuntimeFunction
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
            // USERLIST takes exactly one argument. A valid call still only returns the
            // not-implemented result.
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function USERLIST");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            else
            {
                return this.Implementation(context, arguments.Arg0);
            }
        }

        /// <summary>
        /// Implementation - carries out the actual work performed by this function.
        /// </summary>
        /// <param name="context">Calculation context.</param>
        /// <param name="Arg">The arguments passed to the function.</param>
        /// <returns>Calculated function value</returns>
        public Variant Implementation(IRuntimeFunctionContext context, Variant Arg)
        {
            // The argument is never read. Every call that passes the count check gets the same
            // not-implemented result.
            return RuntimeValueProxy.HandleNotImplemented("USERLIST not implemented");
        }
    }
}
