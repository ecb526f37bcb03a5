/*
 * Writes one value into a matrix array at a given row and column during macro evaluation and
 * returns the value argument it was given. Call requires exactly four arguments and passes them by
 * position to Implementation. Outside macro evaluation nothing is written and an ignored-macro
 * marker is returned.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(460)]
    public class RuntimeFunctionMaset : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 4)
            {
                context.RecordErrorEvent("wrong number of arguments to function MASET");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0, arguments.Arg1, arguments.Arg2, arguments.Arg3);
        }

        /// <summary>
        /// MASET(theArray, rowNbr, colNbr, theValue) - theArray is modified, and theValue is returned.
        /// </summary>
        public Variant Implementation(IRuntimeFunctionContext context, Variant Array, Variant Row, Variant Column, Variant Value)
        {
            if (!context.InMacroEvaluation)
            {
                return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
            }

            var theArray = ResolveArrayVisitor.Resolve(context, Array);
            var rowNbr = ValueResolver.ResolveInt(context, Row);
            // The column argument is resolved with the array as an input; any result below 1
            // counts as a failure in the check below.
            var colNbr = ResolveColumnVisitor.Resolve(context, theArray, Column);
            var theValueAsProxy = ResolveValueVisitor.Resolve(context, Value, false);

            if ((theArray == null) || (rowNbr == null) || (colNbr < 1))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var posToSet = MatrixPos.Create(rowNbr.Value, colNbr);
            // The position must pass InBounds; a row or column outside the array returns the
            // invalid-value error and leaves the array unchanged.
            if (!theArray.InBounds(posToSet))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            context.RecordMacroEvent("MASET: Array: {0} Pos: {1} value: {2}", theArray.ContainerUniformId == null ? "?" : theArray.ContainerUniformId.ToCanonicalString(), posToSet.ToString(), theValueAsProxy.ToDebugString());
            theArray.SetItem(posToSet, theValueAsProxy);
            // The original argument is returned, not the resolved value that was stored.
            return Value;
        }
    }
}
