using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implements Function 535 - the TABLENAME function
    /// </summary>
    [FunctionMetadata(535)]
    public class RuntimeFunctionTablename : IRuntimeFunction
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
            // TABLENAME accepts 0 to 2 arguments, so the count check passes for any of those
            // counts. A valid call still only returns the not-implemented result.
            if (arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function TABLENAME");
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
            // The arguments are never read. Every call that passes the count check gets the same
            // not-implemented result.
            return RuntimeValueProxy.HandleNotImplemented("TABLENAME not implemented");
        }
    }
}
