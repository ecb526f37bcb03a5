using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implements Function 519 - the VALIDATORNAME function
    /// </summary>
    [FunctionMetadata(519)]
    public class RuntimeFunctionValidatorname : IRuntimeFunction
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
            // VALIDATORNAME takes exactly one argument. A valid call still only returns the
            // not-implemented result.
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function VALIDATORNAME");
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
        /// <param name="numFormat">Argument for the name format.</param>
        /// <returns>Calculated function value</returns>
        public Variant Implementation(IRuntimeFunctionContext context, Variant numFormat)
        {
            // The argument is never read. Every call that passes the count check gets the same
            // not-implemented result.
            return RuntimeValueProxy.HandleNotImplemented("VALIDATORNAME not implemented");
        }
    }
}
