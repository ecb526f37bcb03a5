using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implements Function 492 - the USERLINK function
    /// </summary>
    [FunctionMetadata(492)]
    public class RuntimeFunctionUserlink : IRuntimeFunction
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
            // USERLINK takes exactly one argument, and its resolved value is what the function
            // returns.
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function USERLINK");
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
        /// <param name="Arg">The argument passed to the function.</param>
        /// <returns>Calculated function value</returns>
        public Variant Implementation(IRuntimeFunctionContext context, Variant Arg)
        {
            // When the calculating item is a cell, its own formula text is stored as UserLink
            // metadata. The entry is created if it does not exist and overwritten if it does.
            ICell cell = context.FunctionContext as ICell;
            // Items that are not cells skip the metadata step but still return the resolved
            // argument.
            if (cell != null)
            {
                bool created;
                cell.MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.UserLink, out created).Value = cell.Formula;
            }
            // The result is the argument's resolved value, so USERLINK behaves like a pass-through
            // with a metadata side effect.
            return ResolveValueVisitor.Resolve(context, Arg, false);
        }
    }
}
